/// <summary>
/// Startup milestones in order, reported one at a time through LianYunReport.
/// </summary>
public enum LianYunPhase
{
    Begin_Sdk_InitSdk,
    End_Sdk_InitSdk,
    Begin_Base_Start,
    End_Base_Start,
    Done,
}

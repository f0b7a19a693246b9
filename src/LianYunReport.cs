/// <summary>
/// Logs a phase and forwards its enum name to the SDK's ReportPhase call.
/// </summary>
public static class LianYunReport
{
    public static void ReportPhase(LianYunPhase phase)
    {
        Log.LogInfo("ReportPhase: {0}", phase);
        App.sdk.CallSDKFunc("ReportPhase", phase.ToString());
    }
}

/* GameBase.dll 中的 BaseMain 实现
 */
public interface IGamePlugin
{
    void Start();
}

/// <summary>
/// Holds string constants for scene stages and a car-use event, each equal to its own name. Because
/// they are const, they can be used as message keys and as switch case labels.
/// </summary>
public class MessageID{

    public const string Scene_Stage_KaiPing="Scene_Stage_KaiPing";

    public const string Scene_Stage_JianKuang="Scene_Stage_JianKuang";

    public const string Scene_Stage_GameMain="Scene_Stage_GameMain";

    public const string Scene_Stage_SelectLevel="Scene_Stage_SelectLevel";

    public const string Scene_Stage_StartGame="Scene_Stage_StartGame";

    public const string Scene_Stage_FinishGame="Scene_Stage_FinishGame";

    public const string Envert_Use_Car="Envert_Use_Car";
}

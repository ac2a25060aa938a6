/// <summary>
/// Keeps app-existence calls as no-ops: sending does nothing and every check returns false.
/// </summary>
public class PMPasteboard {
    public static void SendInfoThatAppExist(string appid) {

    }

    public static bool CheckThatAppExist(string appid) {
        return false;
    }
}

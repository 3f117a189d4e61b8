/// <summary>
/// Process-wide mutable strings for the signed-in user, company and API target, shared everywhere.
/// </summary>
public static class User
{
    public static string COMPANY = "";

    public static string USER_NAME = "";

    public static string USER_ID = "";

    public static string USER_TOKEN_ID = "";

    public static string USER_TOKEN = "";

    public static string SellerCD = "";

    public static string API_URL = "dev6";
}

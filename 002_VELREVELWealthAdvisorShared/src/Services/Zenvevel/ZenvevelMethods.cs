/*
 * Lists the method names a request may use and checks them. The check is an exact, case-sensitive
 * match, so "GET" passes while "get" fails.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public static class ZenvevelMethods
{
    public const string Get = "GET";
    public const string Create = "CREATE";
    public const string Post = "POST";
    public const string Update = "UPDATE";
    public const string Put = "PUT";
    public const string Read = "READ";

    private static readonly List<string> AllMethods =
    [
        Get, Create, Post, Update, Put, Read
    ];

    public static bool IsValidMethod(string method) => AllMethods.Contains(method);
}

using System;
using System.Linq.Expressions;

/// <summary>
/// Texts are the current values of the static fields of Messages, looked up by field name.
/// </summary>
public class Localize
{
    public static Localize Instance = new Localize();

    public string GetTextValue(string key)
    {
        return (string)typeof(Messages).GetField(key).GetValue(null);
    }

    /// <summary>
    /// GetMemberName(() => Messages.ok) gives "ok".
    /// </summary>
    public static string GetMemberName(Expression<Func<string>> member)
    {
        return ((MemberExpression)member.Body).Member.Name;
    }
}

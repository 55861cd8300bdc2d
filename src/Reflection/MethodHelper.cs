using System.Reflection;

namespace FenraNix.Reflection;

internal static class MethodHelper
{
    /// <summary>
    /// Invokes an instance method by name, non-public ones too when asked; used for framework
    /// methods that are internal.
    /// </summary>
    public static object Invoke(object target, string methodName, bool nonPublic, object[] parameters)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | (nonPublic ? BindingFlags.NonPublic : 0);
        return target.GetType().GetMethod(methodName, flags).Invoke(target, parameters);
    }
}

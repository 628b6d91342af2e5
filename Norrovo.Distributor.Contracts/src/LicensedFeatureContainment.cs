/*
 * LicensedFeature carries a name and an enabled flag in fields, and its Name and IsEnabled getters
 * are answered by PermutedExecutionServices.ExecuteMethod. The Describe extension passes the
 * feature to ExecuteMethod with a null target, since a static method has no instance.
 */
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

public class LicensedFeature
{
    public string NameValue;

    public bool EnabledValue;

    public string Name
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (string)PermutedExecutionServices.ExecuteMethod(
                this, "75e6c42e22e64e2cb27031e86890e7ec", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }

    public bool IsEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Casting the result to bool throws NullReferenceException if ExecuteMethod returns
            // null.
            return (bool)PermutedExecutionServices.ExecuteMethod(
                this, "ed9be8dae4874e5dbbc77ddb50bdc45d", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }
}

public static class LicensedFeatureContainment
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string Describe(this LicensedFeature feature)
    {
        return (string)PermutedExecutionServices.ExecuteMethod(
            null, "e78e7122dfcc446ea2fdbb0d5477ce8b", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
            {
                feature
            }, null, null);
    }
}

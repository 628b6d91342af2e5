/*
 * Recognizes TryGetValue calls on types that are, or implement, the generic IDictionary interface,
 * and finds the concrete method that implements the call.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal static class DictionaryInvocation {

    public static bool IsInvocationToDictTryGetValue(System.Reflection.MethodBase method)
    {
      return method.Name == "TryGetValue" && IsDict(method.DeclaringType);
    }



    private static bool IsDict(System.Type type)
    {
      // Matches IDictionary<,> itself or any type whose interfaces include a constructed form of
      // it.
      return IsDictTypeDefinition(type) || System.Linq.Enumerable.Any(type.GetInterfaces(), IsDictTypeDefinition);
    }



    private static bool IsDictTypeDefinition(System.Type type)
    {
      return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>);
    }



    public static bool TryIsDictInvocation(System.Type type, pC2025_fensadex instruction, out System.Reflection.MethodInfo method)
    {
      if (IsDictInvocation(type, instruction)) {
        method = GetMethodInfo(type);

        return true;
      }

      method = null;
      return false;
    }



    private static bool IsDictInvocation(System.Type type, pC2025_fensadex instruction) {
      return instruction.qld == "TryGetValue" && IsDict(type);
    }



    /// <summary>
    /// When the type is the interface itself, its own TryGetValue is returned.
    /// </summary>
    private static System.Reflection.MethodInfo GetMethodInfo(System.Type type) {
      if (IsDictTypeDefinition(type)) {
        return type.GetMethod("TryGetValue");
      }

      // Single throws if the type implements IDictionary for more than one pair of type arguments.
      System.Type methodType = System.Linq.Enumerable.Single(type.GetInterfaces(), IsDictTypeDefinition);
      System.Reflection.MethodInfo interfaceMethod = methodType.GetMethod("TryGetValue");
      // The interface map finds the implementing method, including one implemented explicitly, by
      // the position of the interface method in the map.
      System.Reflection.InterfaceMapping map = type.GetInterfaceMap(methodType);

      int index = System.Array.IndexOf(map.InterfaceMethods, interfaceMethod);
      return map.TargetMethods[index];
    }

  }
}

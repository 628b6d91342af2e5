/*
 * Resolves a serialized instruction to a ConstructorInfo by name, binding flags and parameter
 * count.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal sealed class ConstructorInstruction : vi2025_fensadex {

    protected override System.Reflection.MemberTypes wji
    {
      get { return System.Reflection.MemberTypes.Constructor; }
    }



    internal override System.Reflection.MethodBase xkr()
    {
      System.Type type = ResolveType();
      System.Reflection.ConstructorInfo method = GetCtor(type);
      return method;
    }


    private System.Reflection.ConstructorInfo GetCtor(System.Type type) {
      // DeclaredOnly leaves out constructors from base types.
      System.Reflection.BindingFlags bindingFlags = _Instruction.qle | System.Reflection.BindingFlags.DeclaredOnly;
      System.Reflection.ConstructorInfo[] ctors = type.GetConstructors(bindingFlags);

      // For a constructed generic type, the match is made on the generic definition's
      // constructors. trx then maps that match onto the closed type's constructors.
      System.Reflection.ConstructorInfo[] originalCtors = type.IsGenericType ? type.GetGenericTypeDefinition().GetConstructors(bindingFlags) : ctors;
      // SingleOrDefault throws if more than one constructor matches.
      System.Reflection.ConstructorInfo originalMethod   = System.Linq.Enumerable.SingleOrDefault(originalCtors, IsCtorCandidate);
      // When vcx is set, a missing constructor is not an error, and null is returned.
      if ((originalMethod == null) && (!vcx)) {
        throw new Norrovo.Engine.cd2025_fensadex("{4DAA4E39-2C91-41d5-AE57-64B08848C06C}: " + ToString());
      }

      System.Reflection.ConstructorInfo method = vi2025_fensadex.trx<System.Reflection.ConstructorInfo>(originalMethod, ctors);
      if ((method == null) && (!vcx)) {
        throw new Norrovo.Engine.cd2025_fensadex("{4DAA4E38-2C91-41d5-AE57-64B08848C06C}: " + ToString());
      }

      return method;
    }



    private bool IsCtorWithoutDeclaringType(System.Reflection.ConstructorInfo ctor) {
      // A constructor qualifies when its name equals qld, its parameter count equals
      // vcv.aya.Length, and trw accepts it.
      return 
          (ctor.Name == _Instruction.qld) &&
          (ctor.GetParameters().Length == vcv.aya.Length) &&
          (trw(ctor))
      ;
    }



    private bool IsCtorCandidate(System.Reflection.ConstructorInfo ctor) {
      return IsCtorWithoutDeclaringType(ctor);
    }
  }
}

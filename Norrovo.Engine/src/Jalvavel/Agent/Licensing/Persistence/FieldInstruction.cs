/*
 * Resolves an instruction to a FieldInfo, looking it up by name and binding flags.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal class FieldInstruction : DispatchedInstruction {

    public override void ytt(cn2025_fensadex reader) {
      base.ytt(reader);
    }

    public override bool Equals(object oObjOther) {
      FieldInstruction ins = oObjOther as FieldInstruction;
      if (ins == null) {
        return false;
      }
      // Two instructions are equal only when they are the same object. This matches the hash code
      // inherited from the base.
      bool result = object.ReferenceEquals(this, oObjOther);
      return result;
    }

    public override int GetHashCode() {
      return base.GetHashCode();
    }



    internal System.Reflection.FieldInfo oiGetInfo() {
      // A null or empty name returns null instead of a field.
      if (string.IsNullOrEmpty(_Instruction.qld)) {
        return null;
      }

      System.Type type = ResolveType();
      System.Reflection.FieldInfo field = type.GetField(_Instruction.qld, _Instruction.qle);
      // A name that cannot be found throws, giving both the field name and the type name.
      if (field == null) {
        throw new Norrovo.Engine.cd2025_fensadex(
            "Cannot find field '{0}' in type '{1}'",
            new object[] { _Instruction.qld, type.FullName }
        );
      }
      return field;
    }
  }
}

/*
 * Reads a one-byte instruction kind, creates the matching instruction class by reflection, and
 * lets that instance read the rest of its data. The position of a class in oiInstructionTypes is
 * its byte on the wire.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal class InstructionValue : cR2025_fensadex {

    private byte oiInstructionType;
    private py2025_fensadex oiValue;



    public InstructionValue() {
      oiValue = eNull;
      oiInstructionType = eInstructionTypeForValueNull;
    }



    public override void ytt(cn2025_fensadex reader) {
      oiInstructionType = reader.ndh();
      System.Type type = oiInstructionTypeToClass(oiInstructionType);
      // Activator.CreateInstance needs a public parameterless constructor on each listed class.
      py2025_fensadex value = (py2025_fensadex)System.Activator.CreateInstance(type);
      value.ytt(reader);
      oiValue = value;
    }



    internal py2025_fensadex Value
    {
      get { return oiValue; }
    }


    private static byte oiClassToInstructionType(System.Type type) {
      if (type == null) {
        throw new System.Exception("{5C215CAC-8EAA-4361-9D92-23A609A89EC4}");
      }
      byte i = 0;
      // Returns the index of the first entry that the type can be assigned to, so a base class
      // listed earlier would take precedence.
      for (; i < oiInstructionTypes.Length; i++) {
        System.Type instructionType = oiInstructionTypes[i];
        if (instructionType.IsAssignableFrom(type)) {
          break;
        }
      }
      if (i >= oiInstructionTypes.Length) {
        throw new Norrovo.Engine.cd2025_fensadex(new System.ArgumentException(), "{{4636257C-22B8-4884-A503-61AA83E8F0B1}} {0}", new object[] { type });
      }
      return i;
    }



    private static System.Type oiInstructionTypeToClass(byte typeKind) {
      // Any byte of 5 or more is rejected, because the table has five entries.
      if (typeKind >= oiInstructionTypes.Length) {
        throw new Norrovo.Engine.cd2025_fensadex(new System.FormatException(), "{{A33F7B31-EF3A-4933-9A68-3774040F0249}} {0}", new object[] { typeKind });
      }
      return oiInstructionTypes[typeKind];
    }



    /// <summary>
    /// Reordering this table changes how every stored kind byte is read. The table is declared
    /// before eNull and the index below, because static initializers run in text order.
    /// </summary>
    private static readonly System.Type[] oiInstructionTypes = new System.Type[]
    {
        typeof(vh2025_fensadex),
        typeof(FieldInstruction),
        typeof(va2025_fensadex),
        typeof(ConstructorInstruction),
        typeof(EmptyInstruction)
    };



    private static readonly EmptyInstruction eNull = new EmptyInstruction();



    /// <summary>
    /// Computed from the table once, when the class is first initialized.
    /// </summary>
    private static readonly byte eInstructionTypeForValueNull = oiClassToInstructionType(eNull.GetType());
  }
}

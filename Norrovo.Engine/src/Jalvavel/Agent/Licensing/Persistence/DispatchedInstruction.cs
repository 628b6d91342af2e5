/*
 * Base class for instructions that read a pC2025_fensadex in ytt and resolve its type from qlc.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal abstract class DispatchedInstruction : py2025_fensadex {

    protected pC2025_fensadex _Instruction;



    protected DispatchedInstruction() { }



    public override void ytt(cn2025_fensadex reader) {
      _Instruction = pC2025_fensadex.iqv(reader);
    }


    internal System.Type ResolveType() {
      return Sp2025_fensadex.ofl(_Instruction.qlc);
    }

  }
}

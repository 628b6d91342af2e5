/*
 * Parses and builds a compact binary activation key. The key is a header byte, a lengths byte, the
 * ticket bytes, and a 2-byte signature. The constructor parses the key with djv and then checks
 * the checksum, so a bad key fails at construction. Each header and lengths byte packs two 4-bit
 * values, so every packed value must be between 0 and 15. The short ticket is never stored on its
 * own: only its length is encoded, and it is rebuilt as a prefix of the ticket.
 */
namespace Jalvavel.Agent {

  internal sealed class ActivationKey : vQ2025_fensadex {

    private cE2025_fensadex TicketProvider;
    private cY2025_fensadex KeyFormat;
    /// <summary>
    /// Both arrays start empty rather than null, so Length is always available.
    /// </summary>
    private byte[] _Ticket = new byte[0];
    private byte[] _ShortTicket = new byte[0];



    public ActivationKey(byte[] KeyBytes) {
      if (KeyBytes == null) {
        throw new System.ArgumentNullException("KeyBytes");
      }

      djv(KeyBytes);
      // Runs only after djv has filled the fields and unk, so the checksum covers the parsed
      // content.
      Check2025_fensadex();
    }



    public byte[] Ticket {
      get { return _Ticket; }
    }



    public byte[] ShortTicket {
      get { return _ShortTicket; }
    }



    public cE2025_fensadex Provider {
      get {
        return TicketProvider;
      }
    }



    public cY2025_fensadex Format {
      get {
        return KeyFormat;
      }
    }



    protected override void qei(cG2025_fensadex engine) {
      int ticketSize = _Ticket.Length;
      int shortTicketSize = _ShortTicket.Length;
      
      CheckEncodable2025_fensadex((byte)KeyFormat, "KeyFormat");
      CheckEncodable2025_fensadex((byte)TicketProvider, "TicketProviderType");
      // The byte casts happen before the range check. The check then rejects any value above 15.
      CheckEncodable2025_fensadex((byte)ticketSize, "TicketSize");
      CheckEncodable2025_fensadex((byte)shortTicketSize, "ShortTicketSize");

      // For example, format 3 and provider 5 give a header of 0x35. On read, FirstHalf returns 3
      // and SecondHalf returns 5.
      byte header = Encode2025_fensadex((byte)KeyFormat, (byte)TicketProvider);
      byte lengths = Encode2025_fensadex((byte)ticketSize, (byte)shortTicketSize);

      engine.tit.Write(header);
      engine.tit.Write(lengths);
      // The short ticket is not written, because its bytes are the leading part of _Ticket and its
      // length is already in the lengths byte.
      engine.tit.Write(_Ticket);
    }



    protected override void qeh(cn2025_fensadex oBuffer) {
      try {
        byte header = oBuffer.ndh();
        byte overallLengths = oBuffer.ndh();

        KeyFormat = (cY2025_fensadex)FirstHalf2025_fensadex(header);
        TicketProvider = (cE2025_fensadex)SecondHalf2025_fensadex(header);
        // The ticket length occupies the high nibble and the short ticket length the low nibble,
        // the same as Encode packs them in qei.
        int ticketSize = FirstHalf2025_fensadex(overallLengths);
        int shortTicketSize = SecondHalf2025_fensadex(overallLengths);

        // A zero length is rejected here. The short ticket check that follows depends on _Ticket
        // already being read.
        if (ticketSize == 0) {
          throw new Norrovo.Engine.cd2025_fensadex("Ticket size cannot have zero length");
        }
        _Ticket = oBuffer.ndi(ticketSize);
        CheckShortTicketSize2025_fensadex(shortTicketSize);
      } catch (System.Exception e) {
        // Every failure, including the size checks above, is reported through yon and then
        // rethrown as InvalidLicenseKeyException, with the original message appended.
        cc2025_fensadex.yon(e);
        throw new Jalvavel.Agent.Activation.InvalidLicenseKeyException("Cannot read the key contents, " + e.Message, "");
      }
    }



    protected override void qej(cG2025_fensadex engine) {
      // The signature must be exactly SignatureSize bytes, which matches the 2-byte checksum that
      // SimpleCheckSum produces.
      if (unk.Length != SignatureSize2025_fensadex) {
        throw new Norrovo.Engine.cd2025_fensadex("Wrong signature size");
      }
      engine.tit.Write(unk);
    }



    protected override void qek(cn2025_fensadex oBuffer) {
      // The explicit length check covers the case where ndi returns fewer bytes than requested.
      byte[] sig = oBuffer.ndi(SignatureSize2025_fensadex);
      if (sig.Length != SignatureSize2025_fensadex) {
        throw new Jalvavel.Agent.Activation.InvalidLicenseKeyException("Wrong signature size", "");
      }
      unk = sig;
    }



    protected override bool unn {
      get {
        return false;
      }
    }


    protected override bool uno {
      get {
        return false;
      }
    }

    protected override vG2025_fensadex qel(string value) {
      // The value argument is ignored. Keys always use the additive checksum below.
      return new ActivationKey.SimpleCheckSum();
    }



    private void CheckShortTicketSize2025_fensadex(int shortTicketSize) {
      int ticketSize = _Ticket.Length;
      // For example, a short length of 9 with a 12-byte ticket is accepted, and the short ticket
      // becomes bytes 0 to 8.
      if (shortTicketSize > ticketSize) {
        throw new Norrovo.Engine.cd2025_fensadex("Phone activation ticket size ({0}) is greater than the ticket size ({1})", new object[] { shortTicketSize, ticketSize });
      }

      byte[] shortTicket = Get2025_fensadex(_Ticket, 0, shortTicketSize);
      _ShortTicket = shortTicket;
    }



    private static byte[] Get2025_fensadex(byte[] bytes, int start, int length) {
      byte[] copy = new byte[length];

      Copy2025_fensadex(bytes, start, copy);
      return copy;
    }



    internal static void Copy2025_fensadex(byte[] source, int sourceStart, byte[] target) {
      Copy2025_fensadex(source, sourceStart, target, 0);
    }



    private static void Copy2025_fensadex(byte[] source, int sourceStart, byte[] target, int targetStart) {
      // An empty source copies nothing and leaves the target zero-filled. Otherwise Array.Copy
      // copies target.Length bytes starting at sourceStart.
      if (source.Length == 0) {
        return;
      }
      System.Array.Copy(source, sourceStart, target, targetStart, target.Length);
    }



    private void Check2025_fensadex() {
      // ppj is called with null. In this class qel ignores its argument, so SimpleCheckSum is the
      // checksum used here.
      if (!(ppj(null))) {
        throw new Jalvavel.Agent.Activation.InvalidLicenseKeyException("Invalid checksum", "");
      }
    }



    private static int SignatureSize2025_fensadex {
      // Marshal.SizeOf of UInt16 is 2.
      get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.UInt16)); }
    }



    private static byte FirstHalf2025_fensadex(byte x) {
      return (byte)(x >> 4);
    }



    private static byte SecondHalf2025_fensadex(byte x) {
      return (byte)(x & 15);
    }



    private static bool IsEncodable2025_fensadex(byte x) {
      // Masking with 240 keeps the upper four bits. The value is encodable only when those bits
      // are all zero, which means 0 to 15.
      return (x & 240) <= 0;
    }



    private static void CheckEncodable2025_fensadex(byte x, string valueName) {
      if (!(IsEncodable2025_fensadex(x))) {
        throw new Norrovo.Engine.cd2025_fensadex("{1} value [{0}] cannot be encoded by 4 bits", new object[] { x, valueName });
      }
    }



    private static byte Encode2025_fensadex(byte first, byte second) {
      CheckEncodable2025_fensadex(first, "");
      CheckEncodable2025_fensadex(second, "");

      // Shifts the first value into the high nibble and ORs the second into the low nibble.
      return (byte)((first << 4) | second);
    }

    private class SimpleCheckSum : vG2025_fensadex, System.IDisposable {

      public byte[] wfn(byte[] buffer) {
        return oiGetCheckSum2025_fensadex(buffer);
      }



      public bool wfo(byte[] buffer, byte[] sig) {
        // The signature is valid only when the 2-byte sum matches it byte for byte.
        byte[] sum = oiGetCheckSum2025_fensadex(buffer);
        return Equals2025_fensadex(sum, sig);
      }



      private static bool Equals2025_fensadex(byte[] left, byte[] right) {
        if (left.Length != right.Length) {
          return false;
        }
        for (int i = 0; i < left.Length; ++i) {
          if (left[i] != right[i]) {
            return false;
          }
        }
        return true;
      }



      private static byte[] oiGetCheckSum2025_fensadex(byte[] bytes) {
        ushort sum = oiComputeCheckSum2025_fensadex(bytes);
        // BitConverter lays out the two bytes in the platform's byte order. For example, bytes 200
        // and 100 sum to 300, which is 0x012C, giving 2C 01 on a little-endian machine.
        return System.BitConverter.GetBytes(sum);
      }



      private static ushort oiComputeCheckSum2025_fensadex(byte[] bytes) {
        ushort chkSum = 0;
        foreach (byte b in bytes) {
          // The ushort addition wraps modulo 65536, so long inputs never overflow and instead wrap
          // around.
          chkSum += b;
        }
        return chkSum;
      }

      public void Dispose() {}
    }
  }
}

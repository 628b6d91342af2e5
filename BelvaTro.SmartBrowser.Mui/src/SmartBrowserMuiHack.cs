namespace BelvaTro.SmartBrowser.Mui {

  /// <summary>
  /// Forces compiler to compile Mui as a part of the assembly.
  /// </summary>
  public class SmartBrowserMuiHack {

    /// <summary>
    /// Constructor.
    /// </summary>
    public SmartBrowserMuiHack() {
    }
  }
}

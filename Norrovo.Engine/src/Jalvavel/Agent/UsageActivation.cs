/*
 * Records the limits and counters of one usage activation and serializes them inside an ajy/ajz
 * group.
 */
namespace Jalvavel.Agent {

  using System;



  public class UsageActivation : cm2025_fensadex {

    private string name;
    private DateTime startDate;
    private TimeSpan interval;
    private TimeSpan workTime;
    private TimeSpan sessionTime;
    private uint startUseCount;
    private uint totalUseCount;
    private bool infiniteComputerName;



    public UsageActivation() { }



    public UsageActivation(string computerName, DateTime creationDate, TimeSpan activationTime, uint startUsageCount, uint totalUsageCount, TimeSpan totalWorkTime, TimeSpan sessionTimeout, bool FakeComputerName) {
      name = computerName;
      startDate = creationDate;
      interval = activationTime;
      startUseCount = startUsageCount;
      totalUseCount = totalUsageCount;
      sessionTime = totalWorkTime;
      workTime = sessionTimeout;
      infiniteComputerName = FakeComputerName;
    }



    public string reSpName {
      get { return name; }
      set { name = value; }
    }



    public DateTime reSpStartDate {
      get { return startDate; }
      set { startDate = value; }
    }



    public TimeSpan reSpSessionTimeout {
      get { return sessionTime; }
      set { sessionTime = value; }
    }



    public TimeSpan reSpTotalWorkTime {
      get { return workTime; }
      set { workTime = value; }
    }



    public TimeSpan reSpActivationTime {
      get { return interval; }
      set { interval = value; }
    }



    public uint reSpStartUsageCount {
      get { return startUseCount; }
      set { startUseCount = value; }
    }



    public uint reSpTotalUsageCount {
      get { return totalUseCount; }
      set { totalUseCount = value; }
    }



    public bool reSpInfiniteComputerName {
      get { return infiniteComputerName; }
      set { infiniteComputerName = value; }
    }



    public object rePoGetLimitValue2025_fensadex(Norrovo.Engine.Licensing.Persistence.vb2025_fensadex limit) {
      // Only two limit kinds are handled; any other value throws.
      switch (limit) {
        case Norrovo.Engine.Licensing.Persistence.vb2025_fensadex.TotalUsageCount:
          return startUseCount;

        case Norrovo.Engine.Licensing.Persistence.vb2025_fensadex.WorkTime:
          return interval;

        default:
          throw new Norrovo.Engine.cd2025_fensadex("Fatal: limit {0} is not supported", new object[] { limit });
      }
    }



    public override void qgu(cG2025_fensadex engine) {
      lyc(engine);

      // The eight values below are written in a fixed order that ytt repeats exactly. This order
      // differs from the constructor's parameter order.
      engine.ajy();
      engine.ake(name);
      engine.ake((object)startDate);
      engine.ake((object)totalUseCount);
      engine.ake((object)startUseCount);
      engine.ake((object)interval);
      engine.ake((object)sessionTime);
      engine.ake((object)infiniteComputerName);
      engine.ake((object)workTime);

      engine.ajz();
    }



    public override void ytt(cn2025_fensadex oBuffer) {
      djx(oBuffer);

      oBuffer.ncv();
      name = oBuffer.nde();
      // Each read call matches the type written at that position: ndl for the date, ndg for the
      // counts, ndk for the time spans, and ndd for the flag.
      startDate = oBuffer.ndl();
      totalUseCount = oBuffer.ndg();
      startUseCount = oBuffer.ndg();
      interval = oBuffer.ndk();
      sessionTime = oBuffer.ndk();
      infiniteComputerName = oBuffer.ndd();
      workTime = oBuffer.ndk();
      oBuffer.ncx();
    }
  }
}

/*
 * Provides lazily created, process-wide agent and product contexts. Product builds its context
 * from Configuration.AgentContext through the extension method at the end, so the first read of
 * Product also creates the agent context if it does not exist yet. Each factory runs at most once,
 * and later reads return the cached result.
 */
namespace Jalvavel.Agent
{
 internal static partial class SpAgent
 {
  private static Jalvavel.Agent.Configuration.IAgentContext AgentContext => Jalvavel.Agent.SpAgent.Configuration.AgentContext;
 }
 internal static partial class SpAgent
 {
  /// <summary>
  /// The default Lazy mode lets concurrent first reads share a single factory run. An exception
  /// from that run is cached and rethrown on every later read.
  /// </summary>
  private static readonly global::System.Lazy<global::Jalvavel.Agent.IProductContext> _lazyProductContext = new global::System.Lazy<global::Jalvavel.Agent.IProductContext>(GenerateProductContext);

  public static global::Jalvavel.Agent.IProductContext Product
  {
   get
   {
    return _lazyProductContext.Value;
   }
  }

  private static global::Jalvavel.Agent.IProductContext GenerateProductContext()
  {
   return global::Jalvavel.Agent.SpAgentTools4Bim_2015Extensions.CreateTools4Bim_2015ProductContext(TheAgentContext);
  }

  private static global::Jalvavel.Agent.Configuration.IAgentContext TheAgentContext => global::Jalvavel.Agent.SpAgent.Configuration.AgentContext;
 }
 internal static partial class SpAgent
 {
  internal static class Configuration
  {
   private static readonly global::System.Lazy<global::Jalvavel.Agent.Configuration.IAgentContext> _lazyAgentContext = new global::System.Lazy<global::Jalvavel.Agent.Configuration.IAgentContext>(GenerateAgentContext);

   public static global::Jalvavel.Agent.Configuration.IAgentContext AgentContext
   {
    get
    {
     return _lazyAgentContext.Value;
    }
   }

   private static global::Jalvavel.Agent.Configuration.IAgentContext GenerateAgentContext()
   {
    var assemblyWithApiAccessKeys = typeof(global::Jalvavel.Agent.SpAgent).Assembly;
    // An assembly loaded from the global assembly cache is not passed on, so AgentContext.For then
    // receives null as its configuration assembly.
    var configAssembly = assemblyWithApiAccessKeys.GlobalAssemblyCache ? null : assemblyWithApiAccessKeys;
    return global::Jalvavel.Agent.Configuration.AgentContext.For("fensadex", configAssembly);
   }
  }
 }
}
namespace Jalvavel.Agent
{
 internal static partial class SpAgentTools4Bim_2015Extensions
 {
  /// <summary>
  /// Asks the given agent context for a product context using fixed name and version strings.
  /// </summary>
  public static global::Jalvavel.Agent.IProductContext CreateTools4Bim_2015ProductContext(this global::Jalvavel.Agent.Configuration.IAgentContext that)
  {
   return that.ProductContextFor("TOOLS 4 BIM", "2021");
  }
 }
}

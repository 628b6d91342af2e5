/*
 * Reads configuration state and the anchor context from an agent context by casting it to
 * AgentContextHost, so these calls work only for contexts of that type.
 */
using Jalvavel.Agent.Configuration.Internal;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.Contexts;

namespace Jalvavel.Agent.Configuration.Internal
{
	public static class AgentContextInternalExtensions
	{
		public static bool IsConfigured(this IAgentContext that)
		{
			return that.Internal().IsConfigured();
		}

		private static AgentContextHost Internal(this IAgentContext that)
		{
			return (AgentContextHost)that;
		}

		public static IAnchorContext Anchors(this IAgentContext that)
		{
			return that.Internal().GetAnchorContext();
		}
	}
}

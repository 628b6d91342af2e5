using Jalvavel.Agent.Configuration;
using Jalvavel.Agent.Internal;
using Xunit;

namespace Tests.Licensing
{
    public class AgentContextTests
    {
        [Fact]
        public void A_permutation_with_no_core_is_refused()
        {
            var agent = AgentContext.For("<permutation-shortcode>", typeof(AgentContextTests).Assembly);
            Assert.Throws<CoreServicesNotFoundException>(() => agent.ProductContextFor("TOOLS 4 BIM", "2021").Licenses.Valid());
        }
    }
}

/*
 * Defines client-side data contracts and the plumbing for calling the distributor's WCF services.
 * qg2025_fensadex is the entry point. It makes unsigned calls through a plain channel source, and
 * builds on first use a signed channel source whose channel factories get an endpoint behavior
 * (qv2025_fensadex). That behavior installs a message inspector (qS2025_fensadex) sharing the same
 * session context (qw2025_fensadex) and plain channels. Each signed call holds a lock, opens a
 * qn2025_fensadex channel, runs the call through qL2025_fensadex.qok, and disposes the channel.
 * Several bodies delegate their work to PermutedExecutionServices.ExecuteMethod with their
 * arguments packed into an object array.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using Norrovo.Distributor.Contracts.Client;
using Norrovo.Distributor.Contracts.Client.Allocation;
using Norrovo.Distributor.Contracts.Client.Diagnostics;
using Norrovo.Distributor.Contracts.Client.Allocation.Checkout;
using Norrovo.Distributor.Contracts.Server;
namespace Norrovo.Distributor.Contracts.Client.Allocation
{
    /// <summary>
    /// Identifies one instance of a product by pairing a ProductId with an InstanceId; both are
    /// serialized as data members.
    /// </summary>
    [DataContract(Namespace = "http://srv.vendor.example/Norrovo.Distributor")]
    public sealed class ProductInstanceId : IEquatable<ProductInstanceId>
    {
        private ProductId productId;
        private InstanceId instanceId;
        
		[DataMember]
        public ProductId ProductId
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }
        
		[DataMember]
        public InstanceId InstanceId
        {
            get
            {
                return instanceId;
            }
            set
            {
                instanceId = value;
            }
        }
        
		/// <summary>
		/// A null other gives false. ProductId is compared with its == operator, while InstanceId
		/// is compared by reference, so two separate InstanceId objects with equal contents make
		/// the pair unequal.
		/// </summary>
		public bool Equals(ProductInstanceId other)
        {
            return other != null
                && ProductId == other.ProductId
                && object.ReferenceEquals(InstanceId, other.InstanceId);
        }
        
		/// <summary>
		/// Combines both hashes with XOR; both properties must be non-null here, or the call throws
		/// NullReferenceException.
		/// </summary>
		public override int GetHashCode()
        {
            return ProductId.GetHashCode() ^ InstanceId.GetHashCode();
        }

        /// <summary>
        /// Same reference, including both null, is equal; exactly one null is unequal; otherwise
        /// Equals decides. The casts to object keep the null checks from calling this operator
        /// recursively.
        /// </summary>
        public static bool operator ==(ProductInstanceId left, ProductInstanceId right)
        {
            if (object.ReferenceEquals(left, right))
            {
                return true;
            }

            if ((object)left == null || (object)right == null)
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ProductInstanceId left, ProductInstanceId right)
        {
            return !(left == right);
        }

        /// <summary>
        /// The "as" cast turns any object that is not a ProductInstanceId into null, which
        /// Equals(ProductInstanceId) answers with false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ProductInstanceId;
            return Equals(other);
        }
    }
}

/// <summary>
/// Client facade: unsigned informational calls go through plainChannels, and every other call goes
/// through the lazily built signed channel source.
/// </summary>
public class qg2025_fensadex
{
    private readonly na2025_fensadex settings;
    private readonly qw2025_fensadex sessionContext;
    private readonly nf2025_fensadex plainChannels;
    /// <summary>
    /// Not readonly because the SignedChannels getter creates it on first access.
    /// </summary>
    private qG2025_fensadex signedChannels;
    /// <summary>
    /// Guards aoo, so signed calls on one instance run one at a time.
    /// </summary>
    private readonly object syncRoot = new object();
    
	public qg2025_fensadex(na2025_fensadex settings)
    {
        this.settings = settings;
        sessionContext = new qw2025_fensadex();
        // Created eagerly, and the same instance is later handed to every message inspector.
        plainChannels = new nf2025_fensadex(this.settings, new BindingProvider(), new qZ2025_fensadex());
    }
    
	/// <summary>
	/// Opens a fresh plain channel, asks for the formatted vendor name, and disposes the channel
	/// when the using block ends.
	/// </summary>
	public string aol()
    {
        using (var channel = plainChannels.mwd<IVendorInformation>())
            return channel.slh(i => i.FormatVendorName());
    }
    
	public string aom()
    {
        using (var channel = plainChannels.mwd<IServiceVersion>())
            return channel.slh(i => i.ServiceVersion());
    }
    
	/// <summary>
	/// Adapts the Action into a Func returning int through ykr, so it can reuse aoo; the int result
	/// is ignored.
	/// </summary>
	public void aon<T>(Action<T> action) where T : class
    {
        aoo<T, int>(action.ykr());
    }
    
	public TResult aoo<T, TResult>(Func<T, TResult> call) where T : class
    {
        // The lock also covers the first access to SignedChannels inside CreateChannel, so on this
        // path the lazy creation cannot race.
        lock (syncRoot)
        {
            using (var channel = CreateChannel<T>())
                return channel.slh(call);
        }
    }
    
	private qn2025_fensadex<T> CreateChannel<T>() where T : class
    {
        return SignedChannels.pfx<T>();
    }
    
	private qG2025_fensadex SignedChannels
    {
        get
        {
            // The check-then-assign is not locked here; it relies on callers such as aoo already
            // holding syncRoot.
            if (signedChannels == null)
                signedChannels = new qG2025_fensadex(
                    settings,
                    new BindingProvider(),
                    new qZ2025_fensadex(),
                    sessionContext,
                    CreateEndpointBehavior
                );
            return signedChannels;
        }
    }
    
	/// <summary>
	/// Passed as a delegate so qG2025_fensadex can build behaviors on demand. Each behavior keeps
	/// its own factory that builds a new inspector whenever it is invoked.
	/// </summary>
	private qv2025_fensadex CreateEndpointBehavior()
    {
        return new qv2025_fensadex(() => CreateMessageInspector());
    }
    
	private IClientMessageInspector CreateMessageInspector()
    {
        return new qS2025_fensadex(
            sessionContext,
            plainChannels
        );
    }
    
	/// <summary>
	/// Takes all binding creation from qT2025_fensadex unchanged.
	/// </summary>
	private class BindingProvider : qT2025_fensadex
    {
    }
}

/// <summary>
/// Client endpoint behavior. Only ApplyClientBehavior has a body; the other three interface members
/// do nothing.
/// </summary>
public sealed class qv2025_fensadex : IEndpointBehavior
{
    public readonly Func<IClientMessageInspector> mse;

    public qv2025_fensadex(Func<IClientMessageInspector> inspectorFactory)
    {
        mse = inspectorFactory;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ApplyClientBehavior(ServiceEndpoint serviceEndpoint, System.ServiceModel.Dispatcher.ClientRuntime behavior)
    {
        // The endpoint and client runtime are passed as a two-element array, together with this
        // instance and two identifier strings.
        object[] joubgx = new object[]{serviceEndpoint, behavior};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "776f30ee40264d79b43fac59257e8f3f", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
    }

    public void AddBindingParameters(ServiceEndpoint serviceEndpoint, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyDispatchBehavior(ServiceEndpoint serviceEndpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint serviceEndpoint)
    {
    }
}

/// <summary>
/// Message inspector that rewrites every outgoing request and incoming reply on the signed
/// channels.
/// </summary>
public class qS2025_fensadex : IClientMessageInspector
{
    public readonly qw2025_fensadex gwp;
    public readonly nf2025_fensadex gwq;
    
	public qS2025_fensadex(qw2025_fensadex sessionContext, nf2025_fensadex plainChannels)
    {
        gwq = plainChannels;
        gwp = sessionContext;
    }
    
	/// <summary>
	/// Because reply is a ref parameter, the Message returned by ProcessReply replaces the one WCF
	/// passes along.
	/// </summary>
	public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
    {
        reply = ProcessReply(reply);
    }
    
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private System.ServiceModel.Channels.Message ProcessReply(System.ServiceModel.Channels.Message message)
    {
        object[] joubgx = new object[]{message};
        return (System.ServiceModel.Channels.Message)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "051d08541da34510a9f894e53467229f", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
    }
    
	public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
    {
        // Replaces the request before it is sent. Returning null means AfterReceiveReply later
        // receives null as correlationState.
        request = ProcessRequest(request);
        return null;
    }
    
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private System.ServiceModel.Channels.Message ProcessRequest(System.ServiceModel.Channels.Message message)
    {
        object[] joubgx = new object[]{message};
        return (System.ServiceModel.Channels.Message)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "7b210e32b329479c92ac276ab8a85dd4", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
    }
    
	/// <summary>
	/// Holds a Guid and, in vmv, turns it into a signed-session request message, passes it to
	/// session.Open, and returns the bytes Open returns.
	/// </summary>
	public sealed class qM2025_fensadex
    {
        public Guid mdu;            
        
		public byte[] vmv(ISetupSignedSession session)
        {
            return session.Open(pm2025_fensadex.CreateSignedSessionRequestMessage(mdu));
        }
    }
}

/// <summary>
/// Signed channel wrapper: every call is routed through a qL2025_fensadex built from two base-class
/// actions and the shared session context.
/// </summary>
public class qn2025_fensadex<T> : nU2025_fensadex<T> where T : class
{
    private readonly qL2025_fensadex invoker;
    
	internal qn2025_fensadex(ChannelFactory<T> factory, qw2025_fensadex sessionContext)
        : base(factory)
    {
        invoker = new qL2025_fensadex(
            gws,
            gwt,
            sessionContext
        );
    }
    
	public override TResult slh<TResult>(Func<T, TResult> call)
    {
        // The call goes through invoker.qok as a delegate returning object. Its result is cast
        // back to TResult, so a null result with a value-type TResult would throw on unboxing.
        return (TResult)invoker.qok(
            () => gwu(call)
        );
    }
}

public partial class qL2025_fensadex
{
    public readonly Action huc;
    public readonly Action hud;
    public readonly qw2025_fensadex hue;

    public qL2025_fensadex(Action primaryAction, Action secondaryAction, qw2025_fensadex sessionContext)
    {
        huc = primaryAction;
        hud = secondaryAction;
        hue = sessionContext;
    }
    
	/// <summary>
	/// Forwards the delegate to qol and returns its result unchanged.
	/// </summary>
	internal object qok(qN2025_fensadex call)
    {
        return qol(
	        call
        );
    }
    
	/// <summary>
	/// Returns object so that calls of any result type fit one signature; callers cast the result
	/// back.
	/// </summary>
	internal delegate object qN2025_fensadex();
}

/// <summary>
/// Plain holder for a string and two byte arrays, stored in the session context's vvg field.
/// </summary>
public sealed class qz2025_fensadex
{
    public string cet;
    public byte[] ceu;
    public byte[] cev;
}

internal class qT2025_fensadex : nH2025_fensadex
{
    /// <summary>
    /// Explicit interface implementation, reachable only through an nH2025_fensadex reference. It
    /// builds a ChannelFactory for the given address with a binding chosen by contract type.
    /// </summary>
    ChannelFactory<T> nH2025_fensadex.xwz<T>(Uri address)
    {
        Binding bindle = GetBinding(
	        typeof(T)
        );
        
        return new ChannelFactory<T>(bindle, new EndpointAddress(address));
    }
    
	private static Binding GetBinding(Type contractType)
    {
        return CreateBinding(contractType);
    }
    
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static Binding CreateBinding(Type contractType)
    {
        object[] joubgx = new object[]{contractType};
        return (Binding)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "2548da6e33cb4b2cbf57354a4bdcfb13", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
    }
}

/// <summary>
/// Session state shared by the signed channel source, its channels and the inspectors. The qwk
/// property's get and set both go through ExecuteMethod rather than touching vvg directly.
/// </summary>
public class qw2025_fensadex
{
    public qz2025_fensadex vvg;
    
	public qz2025_fensadex qwk
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] joubgx = new object[]{};
            return (qz2025_fensadex)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "07be4a3b6694495bb82e72ef79354196", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            // The assigned value is passed as the only element of the argument array.
            object[] joubgx = new object[]{value};
            Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "1bbd19e3ba5248f29067a27f0693250b", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
        }
    }
}

/// <summary>
/// Extends the base channel source with the shared session context and the behavior factory applied
/// to each new factory.
/// </summary>
public class qG2025_fensadex : nh2025_fensadex
{
    private readonly qw2025_fensadex sessionContext;
    public readonly Func<qv2025_fensadex> ark;
    
	public qG2025_fensadex(na2025_fensadex settings, nH2025_fensadex bindingProvider, ql2025_fensadex resolver, qw2025_fensadex sessionContext, Func<qv2025_fensadex> behaviorFactory)
        : base(settings, bindingProvider, resolver)
    {
        ark = behaviorFactory;
        this.sessionContext = sessionContext;
    }
    
	/// <summary>
	/// Behaviors are applied before the factory is wrapped and used, since WCF ignores behaviors
	/// added to a ChannelFactory after it has opened.
	/// </summary>
	public qn2025_fensadex<T> pfx<T>() where T : class
    {
        var factory = ksv<T>();
        ConfigureFactory(factory);
        return new qn2025_fensadex<T>(factory, sessionContext);
    }
    
	private void ConfigureFactory(ChannelFactory factory)
    {
        ApplyBehaviors(factory);
    }
    
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ApplyBehaviors(ChannelFactory factory)
    {
        object[] joubgx = new object[]{factory};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "b9bd8d81274c4bc68209691651ff997e", "D13C2557AE13FCCE010AC9F3BCFEB8FC", joubgx, null, null);
    }
}

internal static class qX2025_fensadex
{
    /// <summary>
    /// Builds a FeatureId with only Name set; every other member keeps its default.
    /// </summary>
    internal static FeatureId jtq(string name)
    {
        return new FeatureId() { Name = name };
    }
}

internal static class qm2025_fensadex
{
    /// <summary>
    /// Wraps an Action as a Func&lt;int&gt; that runs the action and then returns a constant;
    /// callers such as aon ignore that value.
    /// </summary>
    public static Func<int> ykq(this Action action)
    {
        return () =>
        {
            action();
            return 42;
        };
    }
    
	public static Func<T, int> ykr<T>(this Action<T> action)
    {
        return i =>
        {
            action(i);
            return 42;
        };
    }
}

namespace Norrovo.Distributor.Contracts.Client.Allocation.Checkout
{
    [DataContract]
    public class PoolAvailability
    {
        private PoolId id;
        private System.TimeSpan availableTimeSpan;

		[DataMember]
        public PoolId Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

		[DataMember]
        public System.TimeSpan AvailableTimeSpan
        {
            get
            {
                return availableTimeSpan;
            }
            set
            {
                availableTimeSpan = value;
            }
        }
    }
}

/*
 * Wraps a state object and a context used for activation tagging. State is exposed only through
 * IActivationTaggingContext, and each AddTag call passes the name and value to ExecuteMethod with
 * this instance.
 */
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;

public class t2025_fensadex : IActivationTaggingContext, IHideObjectMembers
{
	readonly object state;

	readonly public object Context;

	public t2025_fensadex(object state, object context)
	{
		Context = context;
		this.state = state;
	}

	object IActivationTaggingContext.State
	{
		get { return state; }
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IActivationTaggingContext.AddTag(string name, string value)
	{
		object[] a = new object[2] { name, value };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "68fdecd06d9c49a9ab591ea167748932", "fensadex", a);
	}
}

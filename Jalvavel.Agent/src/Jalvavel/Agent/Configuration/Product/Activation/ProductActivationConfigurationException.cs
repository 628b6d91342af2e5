/*
 * Defines the exception for an activation state argument that cannot be read as key-value string
 * pairs, with its guidance text built in one factory method.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
	/// <summary>
	/// Exceptions for product activation configuration processing.
	/// </summary>
	[Serializable]
	public class ProductActivationConfigurationException : Exception
	{
		/// <summary>
		/// Returns the exception rather than throwing it, so the caller throws it where the failure
		/// happens. The message is fixed and includes a sample customization.
		/// </summary>
		internal static Exception CreateMissingStateException()
		{
			return new ProductActivationConfigurationException( "The 'state' argument passed to the IActivateLicenses Activate method does not implement IEnumerable<KeyValuePair<string, string>>.\r\n\r\nPlease do one of the following to remedy the situation:\r\na) supply a state argument that does, such as a Dictionary<string,string>\r\nb) use IProductConfiguration to register a customization, e.g.:\r\n\r\n\tproductContext.Configure( customize => customize\r\n\t\t.Activation.Customize( activation => activation\r\n\t\t\t.WithActivationTagging( context => \r\n\t\t\t{ \r\n\t\t\t\tvar state = context.State;\r\n\t\t\t\tvar value = // TODO compute a value, using context.State as desired\r\n\t\t\t\tcontext.AddTag( \"MYTAG\", value ); \r\n\t\t\t} )\r\n\t\t\t.CompleteWithDefaults() )\r\n\t\t.CompleteWithDefaults() )" );
		}

		/// <summary>
		/// Private, so outside code cannot supply its own message. New instances come from the
		/// static factory or from deserialization.
		/// </summary>
		private ProductActivationConfigurationException( string message )
			: base( message )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductActivationConfigurationException"/> class.
		/// </summary>
		/// <param name="info">The information.</param>
		/// <param name="context">The context.</param>
		protected ProductActivationConfigurationException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}
	}
}

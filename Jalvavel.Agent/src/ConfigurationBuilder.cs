/*
 * Collects product ids and named parameters into one mutable object that a recipe fills in and the
 * caller then reads through IProductData. Each id and each key is accepted once, and a repeat
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Guid = System.Guid;

internal static class ConfigurationBuilder
{
	public static IProductData BuildConfiguration( Action<ConfigurationData> recipe )
	{
		ConfigurationData context = new ConfigurationData();
		recipe.Invoke( context );
		return context;
	}

	public class ConfigurationData : IProductData
	{
		ReadOnlyCollection<Guid> IProductData.ProductIds
		{
			get
			{
				// Copies the set into a new read-only list on each read, so later additions do not
				// appear in an earlier result. The order follows HashSet enumeration, not
				// insertion order.
				return this.ids.ToList().AsReadOnly();
			}
		}

		ReadOnlyCollection<Tuple<string, object>> IProductData.Metadata
		{
			get
			{
				return (
					from kvp in this.paramz
					select Tuple.Create<string, object>( kvp.Key, kvp.Value )
				).ToList().AsReadOnly();
			}
		}

		private readonly Dictionary<string, object> paramz = new Dictionary<string, object>();

		private readonly HashSet<Guid> ids = new HashSet<Guid>();

		public void AddId( Guid id )
		{
			if ( !this.ids.Add( id ) )
			{
				throw new System.InvalidOperationException( "An id should not be added to a Configuration more than once. Duplicate id: " + id.ToString() );
			}
		}

		public void AddParameter( string key, object value )
		{
			if ( key == null )
			{
				throw new ArgumentNullException( typeof( string ).Name );
			}

			try
			{
				// Dictionary.Add throws ArgumentException on a repeated key, which is rethrown
				// here as InvalidOperationException. A null value is stored as is.
				paramz.Add( key, value );
			}
			catch ( ArgumentException )
			{
				throw new System.InvalidOperationException( "A parameter should not be added to a Configuration more than once. Key: " + key );
			}
		}
	}
}

namespace Newtonsoft.Json
{
    /// <summary>
    /// Instructs the JsonConverter to ignore this member.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : System.Attribute
    {
        /// <summary>
        /// Creates a new instance of the JsonIgnoreAttribute class.
        /// </summary>
        public JsonIgnoreAttribute()
        {
        }
    }
}
namespace Newtonsoft.Json
{
    /// <summary>
    /// Base class for attributes that describe how a container is serialized.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Interface, AllowMultiple = false)]
    public abstract class JsonContainerAttribute : System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the JsonContainerAttribute class.
        /// </summary>
        protected JsonContainerAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the JsonContainerAttribute class with the specified id.
        /// </summary>
        /// <param name="id">The container's id.</param>
        protected JsonContainerAttribute(string id)
        {
            // Id is only set through this constructor. With the parameterless one it stays null.
            this.Id = id;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id
        {
            // Auto-properties like this can be set as named arguments where the attribute is
            // applied.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the converter used for the container's items.
        /// </summary>
        public System.Type ItemConverterType
        {
            // Holds only a type; nothing here creates or runs that converter.
            get;
            set;
        }
    }
}
namespace Newtonsoft.Json
{
    /// <summary>
    /// Instructs the JsonConverter to always serialize the value with specified id.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class JsonObjectAttribute : JsonContainerAttribute
    {
        /// <summary>
        /// Initializes a new instance of the JsonObjectAttribute class.
        /// </summary>
        public JsonObjectAttribute()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the JsonObjectAttribute class with the specified member serialization.
        /// </summary>
        /// <param name="id">The object's id when serialized.</param>
        public JsonObjectAttribute(string id)
            : base(id)
        {
        }
    }
}
namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies the name under which the member is serialized.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class JsonPropertyAttribute : System.Attribute
    {
        /// <summary>
        /// Creates a new instance of the JsonPropertyAttribute class.
        /// </summary>
        public JsonPropertyAttribute(string propertyName)
        {
            // The serialized name is required, because there is no parameterless constructor.
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get;
            set;
        }
    }

}
/// <summary>
/// Every override below has an empty body, so queries return nothing and purchases, consumptions
/// and subscriptions never complete or raise any result.
/// </summary>
[UnityEngine.AddComponentMenu("CyraRel/IAP Manager/Dummy")]
public class DummyIAP : IAPManager
    {
        #region Purchase query functions
        public override void queryProducts(string[] items, bool showSpinner)
        {
		}

        public override void querySubscriptions(string[] items)
        {
		}
        #endregion

        #region Purchase functions

		/// <summary>
		/// No product is granted, and no callback fires for storeId or payload.
		/// </summary>
		public override void buyProduct(string storeId, string payload)
        {
        }

        public override void ConsumePurchase(PurchaseData purchase)
        {
        }

        public override void buySubscription(string product_id, string payload)
        {
        }

        public override void getPurchases()
        {
		}

        public override void getSubscriptions()
        {
		}
        #endregion
    }

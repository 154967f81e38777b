/*
 * Manages in-app purchases through the GoogleIAB plugin for the products described under this
 * node's productInfo child. On the initialise message it loads the product list and sorts it by
 * productNumber. When GameFacade.DO_ENABLE_UPGRADES is set, it also subscribes to GoogleIABManager
 * events and asks ExternalMessageHandler for an internet check. A reachable connection leads to
 * GoogleIAB.init with the stored API key. Billing support then triggers an inventory query, whose
 * result fills in titles and prices, marks owned products and raises productListReceivedEvent. The
 * flags for callbacks, request in progress, external data and purchasing support gate each later
 * step. Purchase and restore calls fail through the static events until all of them are satisfied.
 */
using DeepThought;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseFacade : Neuron
{
	private const bool DO_DEBUG = true;

	/// <summary>
	/// Keeps its default value until a billing callback sets it. Purchases need
	/// PURCHASING_SUPPORTED.
	/// </summary>
	protected PurchaseSupportState _isPurchasingSupported;
	protected bool _hasRunInit;
	protected bool _hasSetEventCallbacks;
	/// <summary>
	/// True from the start of a store request until a billing or query callback clears it. It
	/// blocks overlapping requests.
	/// </summary>
	protected bool _hasStartedProductRequest;
	protected bool _hasGotExternalProductData;
	/// <summary>
	/// Realtime stamp used only to log how long the product request took.
	/// </summary>
	private float _requestStartTime;
	protected List<ProductInformation> _allProductInformation = new List<ProductInformation>();

	/// <summary>
	/// Static, so the last reported reachability is shared by every instance. It is only shown in
	/// the debug display.
	/// </summary>
	static private bool _hasInternet = false;

	/// <summary>
	/// Static events shared by every instance. Each one is checked for null before it is raised, so
	/// having no listeners is allowed.
	/// </summary>
	public static event Action productListReceivedEvent;
	public static event Action productListRequestFailedEvent;
	public static event Action purchaseSuccessfulEvent;
	public static event Action purchaseFailedEvent;
	public static event Action restoreTransactionsFailedEvent;
	public static event Action restoreTransactionsSuccessfulEvent;

	public PurchaseFacade( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{
		// Registers this instance with Facades<PurchaseFacade> as soon as it is constructed.
		Facades< PurchaseFacade >.Register( this );
	}

	#region Neuron Protected Functions
	public override void onMessage( Neuron messageItem, Neuron resultItem )
	{
		string msg = messageItem.getName();

		switch( msg )
		{
		// Only the INITIALISE_STRING message is handled; every other message is ignored.
		case INITIALISE_STRING:
			intialise();
			break;
		}
	}
	#endregion

	#region Protected Functions
	private void intialise()
	{
		// Guard so that repeated initialise messages don't load the product list twice.
		if( _hasRunInit )
			return;

		_hasRunInit = true;

		// Load product information.
		Neuron productInfo = this.VerifyProperty( "productInfo", string.Empty );
		// Reads the children from last to first. The sort below puts the list in productNumber
		// order either way.
		for( int i = productInfo.numChildren - 1; i >= 0; --i )
		{
			_allProductInformation.Add( new ProductInformation( productInfo.getChild( i ) ) );
		}

		_allProductInformation.Sort( sortProducts );

		// If purchasing functionality is not enabled, just return
		if( GameFacade.DO_ENABLE_UPGRADES == false )
		{
			// The products stay loaded for lookups. With no callbacks set, however, every purchase
			// and restore call fails.
			return;
		}

		// Otherwise, continue.
		setEventCallbacks();
		parseExistingPurcheses();

		// Configure a request.
		makeProductInfoRequest();
	}
	#endregion

	#region Purchase Intialisation/Requests
	protected virtual void setEventCallbacks()
	{
		// We do not want to register more than once.
		if( _hasSetEventCallbacks )
			return;

		Debug.Log( "PurchaseFacade: Setting callbacks." );

		// Add all the billing callbacks.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += purchaseAndProductQueryComplete;
		GoogleIABManager.queryInventoryFailedEvent += onProductListRequestFail;
		GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += onPurchaseUnsuccessful;

		// Set only after subscribing, so that makeProductInfoRequest and the purchase methods wait
		// until these handlers are in place.
		_hasSetEventCallbacks = true;

		updateDebugDisplay();
	}

	protected virtual void parseExistingPurcheses()
	{
		// The base version of this virtual hook only logs and refreshes the debug display.
		Debug.Log( "PurchaseFacade: Parsing existing purchase information (No Internet Requirement)." );

		updateDebugDisplay();
	}

	/// <summary>
	/// Callback passed to ExternalMessageHandler.RequestInternetConnection. Only a true result goes
	/// on to start the store request.
	/// </summary>
	public void onInternetAvalible( bool isInternetAvalible )
	{
		Debug.Log( "PurchaseFacade: Internet is reachable? [" + isInternetAvalible + "]" );

		_hasInternet = isInternetAvalible;

		if( _hasInternet == true )
		{
			// Start the request for inventory and purchase history at the same time.
			requestExternalProductInfo();
		}
		else
		{
			updateDebugDisplay();
		}
	}

	protected virtual void requestExternalProductInfo()
	{
		// Refuses when data has already arrived, a request is running, or callbacks are not
		// hooked, because without handlers the store's answers would go unheard.
		if( _hasGotExternalProductData || _hasStartedProductRequest || !_hasSetEventCallbacks )
		{
			Debug.Log( "PurchaseFacade: Unable to start product request. " + 
				( _hasStartedProductRequest == true ? "There is already a request in progress." :
				_hasGotExternalProductData == true ? "External data already received" : "Callbacks have not yet been set.") );
			return;
		}

		Debug.Log( "PurchaseFacade: Starting product request..." );
		_requestStartTime = Time.realtimeSinceStartup;
		
		// Marked before GoogleIAB.init, so a second internet callback can't start another init.
		_hasStartedProductRequest = true;

		// Access the credentials that we need for the store.
		Neuron credentials = this.VerifyProperty( "storeCredentials", string.Empty );

		// Credentials are read from storeCredentials/googlePlay/api_key under this node. A missing
		// node or an empty key stops the request here with a warning.
		Neuron credentialStore = credentials.getNeuron( "googlePlay" );

		if( credentialStore == null )
		{
			Debug.LogWarning( "PurchaseFacade: \"goolePlay\" store credentials not found! Cannot initialise GoogleIAB." );
			return;
		}

		Neuron api_key = credentialStore.getNeuron( "api_key" );

		if( ( api_key == null ) || ( api_key.Text == null ) || ( api_key.Text.Length == 0 ) )
		{
			Debug.LogWarning( "PurchaseFacade: GoogleIAB store credentials do not contain api_key! Cannot initialise GoogleIAB." );
			return;
		}

		// Enable logging for the plugin.
		GoogleIAB.enableLogging( true );
		
		// The outcome arrives later through the hooked billingSupportedEvent or
		// billingNotSupportedEvent handlers.
		GoogleIAB.init( api_key.Text );
		// Logs only the key's length, not the key itself.
		Debug.Log( "PurchaseFacade: GoogleIAB querying billing. API key length [" + api_key.Text.Length + "]" );
		
		updateDebugDisplay();
	}

	public void makeProductInfoRequest()
	{
		// If product data is already retrieved or there is a request in progress or call backs are not set, we cannot make a request.
		if( _hasGotExternalProductData || _hasStartedProductRequest || !_hasSetEventCallbacks )
		{
			Debug.Log( "PurchaseFacade: Unable to start product request. " +
				( _hasStartedProductRequest == true ? "There is already a request in progress." :
				_hasGotExternalProductData == true ? "External data already received" : "Callbacks have not yet been set." ) );
			return;
		}

		// This only asks for an internet check; onInternetAvalible makes the actual store request.
		// Without a handler instance, nothing is requested.
		if( ExternalMessageHandler.Instance != null )
		{
			ExternalMessageHandler.Instance.RequestInternetConnection( onInternetAvalible );
		}

		updateDebugDisplay();
	}
	#endregion

	#region Public Functions
	public PurchaseSupportState IsPurchasingSupported
	{
		get
		{
			return _isPurchasingSupported;
		}
	}

	public bool HasGotProductData
	{
		get
		{
			return _hasGotExternalProductData;
		}
	}

	public bool HasMadeProductRequest
	{
		get
		{
			return _hasStartedProductRequest;
		}
	}

	public bool HasSetCallbacks
	{
		get
		{
			return _hasSetEventCallbacks;
		}
	}

	public void addExternalProductData( string productId, string currencyCode, string description, string price, string title )
	{
		// Updates the first product, scanning from the end, whose id matches, and ignores unknown
		// ids. Setting hasExternalData makes getProducts include the product by default.
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].doesMatchId( productId ) )
			{
				_allProductInformation[ i ].currencyCode	= currencyCode;
				_allProductInformation[ i ].description		= description;
				_allProductInformation[ i ].price			= price;
				_allProductInformation[ i ].title			= title;
				_allProductInformation[ i ].hasExternalData = true;
				break;
			}
		}
	}

	// Indication if the external data for the product has been retrieved.
	public bool hasProduct( string productId )
	{
		// Returns false both for unknown ids and for known products whose store data hasn't
		// arrived yet.
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].doesMatchId( productId ) )
			{
				return _allProductInformation[ i ].hasExternalData;
			}
		}

		// Return false by default.
		return false;
	}

	public ProductInformation getProduct( string productId )
	{
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].doesMatchId( productId ) )
				return _allProductInformation[ i ];
		}

		return null;
	}

	public ProductInformation getProduct( int productNumber )
	{
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			// Looks up by productNumber. If several products share a number, the one nearest the
			// end of the list wins.
			if( _allProductInformation[ i ].productNumber == productNumber )
				return _allProductInformation[ i ];
		}

		return null;
	}

	public List<ProductInformation> getProducts( bool doReturnOnlyThoseWithExternalData = true )
	{
		// The default platform is Internal, so this returns the products that have an Internal id.
		return getProducts( PurchasePlatformId.Internal, doReturnOnlyThoseWithExternalData );
	}

	public List<ProductInformation> getProducts( PurchasePlatformId platform, bool doReturnOnlyThoseWithExternalData = true )
	{
		List<ProductInformation> requestedProducts = new List<ProductInformation>();
		Debug.Log( "PurchaseFacade: Get product request. Number of registered products [" + _allProductInformation.Count + "]" );

		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			// Example: with the default flag, a product that has an id for the platform but no
			// store data is left out. Passing false includes it.
			bool doAddProduct = _allProductInformation[ i ].hasID( platform ) &&
				( doReturnOnlyThoseWithExternalData == false || _allProductInformation[ i ].hasExternalData == true );

			Debug.Log( "PurchaseFacade: Is product [" + _allProductInformation[ i ].internalProductId + "] valid for this request? [" + doAddProduct + "]" );

			if( doAddProduct )
				requestedProducts.Add( _allProductInformation[ i ] );
		}

		// Re-sorted because the loop above collects in reverse order. The result is in ascending
		// productNumber order.
		requestedProducts.Sort( sortProducts );
		return requestedProducts;
	}
	#endregion

	#region Purchase Methods
	public void purchase( string productId, int quantity = 1 )
	{
		// To be able to purchase, we need information about our store configuration retrieved from Google/Apple/whatever.
		if( _hasGotExternalProductData == false || _isPurchasingSupported != PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks )
		{
			// Raise the purchase failed event.
			if( purchaseFailedEvent != null )
			{
				purchaseFailedEvent();
			}
			return;
		}

		// An owned product fails here instead of reaching the store. A matched product is passed
		// to the other overload, which checks the same conditions again.
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].doesMatchId( productId ) )
			{
				// If the item is already owned, return a failure since there is probably an error somewhere. Purchasing should not have been available.
				if( _allProductInformation[ i ].isOwned )
				{
					if( purchaseFailedEvent != null )
					{
						purchaseFailedEvent();
					}
					return;
				}

				// Otherwise, purchase it.
				purchase( _allProductInformation[ i ], quantity );
				return;
			}
		}
		
		// The product id was nout found.

	}

	public void purchase( ProductInformation productInfo, int quantity = 1 )
	{
		// To be able to purchase, we need information about our store configuration retrieved from Google/Apple/whatever.
		if( _hasGotExternalProductData == false || _isPurchasingSupported != PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks )
		{
			// Raise the purchase failed event.
			if( purchaseFailedEvent != null )
			{
				purchaseFailedEvent();
			}
			return;
		}

		// The spinner stays up until onPurchaseSuccessful or onPurchaseUnsuccessful hides it. Only
		// the product's Android id is sent to the store.
		ExternalMessageHandler.ShowSpinner();
		GoogleIAB.purchaseProduct( productInfo.getID( PurchasePlatformId.Android ));
	}

	public void restoreTransactions()
	{
		// To be able to purchase, we need information about our store configuration retrieved from Google/Apple/whatever.
		if( _hasGotExternalProductData == false || _isPurchasingSupported != PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks )
		{
			// Raise the purchase failed event.
			if( restoreTransactionsFailedEvent != null )
			{
				restoreTransactionsFailedEvent();
			}
			return;
		}

		// Shows the spinner, then hands over to parseExistingPurcheses, which subclasses can
		// override.
		ExternalMessageHandler.ShowSpinner();
		parseExistingPurcheses();
	}

	protected virtual void completePurchase( ProductInformation productInfo )
	{
		// An already owned product is not unlocked a second time by this path.
		if( productInfo.isOwned == true )
			return;

		productInfo.isOwned = true;
		unlockContent( productInfo.internalProductId );
		updateDebugDisplay();
	}

	/// <summary>
	/// Empty in the base class. Overrides receive the internal id of each product whose content
	/// should be unlocked.
	/// </summary>
	protected virtual void unlockContent( string productInternalId )
	{
		
	}

	#endregion

	#region Event Callbacks
	protected void billingSupportedEvent()
	{
		// Build a list of all the data that we wish to include in the initial query.
		List<string> allProducts = new List<string>();
		// Only products with an Android id are queried, so the others never get store data or
		// ownership from this path.
		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].hasID( PurchasePlatformId.Android ) == true )
			{
				allProducts.Add( _allProductInformation[ i ].getID( PurchasePlatformId.Android ) );
			}
		}

		// Query the inventory for our products.
		GoogleIAB.queryInventory( allProducts.ToArray() );
		// Set after the query is issued. The query's result arrives in
		// purchaseAndProductQueryComplete or onProductListRequestFail.
		_isPurchasingSupported = PurchaseSupportState.PURCHASING_SUPPORTED;

		Debug.Log( "PurchaseFacade: GoogleIAB billing supported. Querying inventory..." );

		updateDebugDisplay();
	}

	protected void billingNotSupportedEvent( string error )
	{
		Debug.LogWarning( "PurchaseFacade: Google In App Billing Not Supported [" + error + "]" );
		_isPurchasingSupported = PurchaseSupportState.PURCHASING_NOT_SUPPORTED;
		// Clearing the flag lets a later internet callback try the request again.
		_hasStartedProductRequest = false;

		updateDebugDisplay();
	}

	protected virtual void onPurchaseSuccessful( GooglePurchase purchase )
	{
		onPurchaseSuccessful( purchase.productId );
	}

	protected void purchaseAndProductQueryComplete( List< GooglePurchase > purchaseList, List< GoogleSkuInfo > allProducts )
	{		
		// Handles the inventory result in order: prices first, then ownership, then the flags and
		// finally the success event.
		Debug.Log( "PurchaseFacade: Received total products [" + allProducts.Count + "]" );

		onProductListRequestComplete();

		// Wipe out all the existing data and replace it.
		for( int i = allProducts.Count - 1; i >= 0; --i )
		{
			for( int j = _allProductInformation.Count - 1; j >= 0; --j )
			{
				// Store items are matched by Android id, and an item with no matching product is
				// skipped.
				if( _allProductInformation[ j ].getID( PurchasePlatformId.Android ) == allProducts[ i ].productId )
				{
					_allProductInformation[ j ].title			= allProducts[ i ].title;
					// The store's description and currency code are not copied; both fields are
					// set empty.
					_allProductInformation[ j ].description		= string.Empty;
					_allProductInformation[ j ].price			= allProducts[ i ].price;
					_allProductInformation[ j ].currencyCode	= string.Empty;
					_allProductInformation[ j ].hasExternalData = true;
					break;
				}
			}
		}

		// A null purchase list is logged as zero purchases and skipped below.
		Debug.Log( "PurchaseFacade: Received total purchases [" + (purchaseList == null ? 0 : purchaseList.Count) + "]" );

		// Mark the products that were already purchased as owned and unlock their content.
		if( purchaseList != null )
		{
			for( int i = purchaseList.Count - 1; i >= 0; --i )
			{
				for( int j = _allProductInformation.Count - 1; j >= 0; --j )
				{
					// Owned purchases are matched with doesMatchId and unlocked directly, not
					// through completePurchase, so unlockContent runs for them on every inventory
					// result.
					if( _allProductInformation[ j ].doesMatchId( purchaseList[ i ].productId ) )
					{
						_allProductInformation[ j ].isOwned = true;
						unlockContent( _allProductInformation[ j ].internalProductId );
						break;
					}
				}
			}
		}

		// The flags change before the event, so listeners see HasGotProductData true and
		// HasMadeProductRequest false.
		_hasStartedProductRequest = false;
		_hasGotExternalProductData = true;

		updateDebugDisplay();

		if( productListReceivedEvent != null )
		{
			// Invoke all of the successful callbacks.
			productListReceivedEvent();
		}
	}

	private void onProductListRequestComplete()
	{
		Debug.Log( "PurchaseFacade: Product list request finished. Time taken [" + (Time.realtimeSinceStartup - _requestStartTime) + "]" );
	}

	/// <summary>
	/// Reached from the GooglePurchase overload and from direct calls with a product id. The
	/// spinner is hidden before the lookup.
	/// </summary>
	protected virtual void onPurchaseSuccessful( string productId )
	{
		ExternalMessageHandler.HideSpinner();

		for( int i = _allProductInformation.Count - 1; i >= 0; --i )
		{
			if( _allProductInformation[ i ].doesMatchId( productId ) )
			{
				Debug.Log( "PurchaseFacade: Purchase succeeded. [" + _allProductInformation[ i ].internalProductId + "]" );
				completePurchase( _allProductInformation[ i ] );

				if( purchaseSuccessfulEvent != null )
				{
					purchaseSuccessfulEvent();
				}
				return;
			}
		}

		// Not sure how to handle this.
		Debug.Log( "PurchaseFacade: Purchase failed. Message [ProductId " + productId + " was returned but it was not found in the product list]" );

		// A success for a product that is not in the list is reported to listeners as a failure.
		if( purchaseFailedEvent != null )
		{
			purchaseFailedEvent();
		}
	}

	protected virtual void onPurchaseUnsuccessful( string failMessage )
	{
		ExternalMessageHandler.HideSpinner();
		Debug.Log( "PurchaseFacade: Purchase failed. Message [" + failMessage + "]" );

		if( purchaseFailedEvent != null )
		{
			purchaseFailedEvent();
		}
	}

	protected virtual void onProductListRequestFail( string failMessage )
	{
		Debug.LogWarning( "PurchaseFacade: Product list request failed. Message [" + failMessage + "]" );
		onProductListRequestComplete();

		// Cleared so a later request can start. _hasGotExternalProductData stays false, so
		// purchases keep failing until a request succeeds.
		_hasStartedProductRequest = false;

		if( productListRequestFailedEvent != null )
		{
			productListRequestFailedEvent();
		}
	}

	protected virtual void onRestoreTransactionFailed( string failMessage )
	{
		Debug.Log( "PurchaseFacade: Restore transactions failed. Message [" + failMessage + "]" );
		// Hides the spinner and raises restoreTransactionsFailedEvent.
		ExternalMessageHandler.HideSpinner();

		if( restoreTransactionsFailedEvent != null )
		{
			restoreTransactionsFailedEvent();
		}
	}
	#endregion

	#region Debug
	protected virtual void updateDebugDisplay()
	{
		// The display is rebuilt in full: slot 0 holds the facade state and slot i + 1 holds the
		// product at index i.
		if( GUIDebugManager.Instance == null )
			return;

		// Core part of the element.
		string debugOutput = "PurchaseFacade" +
			"\nHas set callbacks: " +						_hasSetEventCallbacks +
			"\nHas internet: " +							_hasInternet +
			"\nHas made product info request: " +			_hasStartedProductRequest +
			"\nIs purchasing supported: " +	_isPurchasingSupported +
			"\nHas external data: " +						_hasGotExternalProductData +
			"\nNumber of internally defined products: " +	_allProductInformation.Count + "\n";
				
		GUIDebugManager.Instance.AddElement( 0, debugOutput, float.MaxValue );

		// For each product, output what information we have on it.
		for( int i = 0; i < _allProductInformation.Count; ++i )
		{
			// Check all supported platforms.
			string productSupportString = "SupportedPlatforms: ";
			foreach( PurchasePlatformId platformId in Enum.GetValues( typeof( PurchasePlatformId ) ) )
			{
				// None is skipped. Example: a product with Internal and Android ids lists both in
				// enum order, and the trailing ", " is trimmed below.
				if( platformId != PurchasePlatformId.None && _allProductInformation[ i ].hasID( platformId ) == true	)
				{
					productSupportString += platformId + ", ";
				}
			}

			// Ensure that we always output something on the debug line.
			if( productSupportString == "SupportedPlatforms: " )
			{
				productSupportString += "None";
			}
			else
			{
				// Remove that last comma and space.
				productSupportString = productSupportString.Substring( 0, productSupportString.Length - 2 );
			}
				

			string externalDataElement = string.Empty;

			// If we have the external data, output it too.
			if( _allProductInformation[ i ].hasExternalData )
			{
				externalDataElement = "Title: " +		_allProductInformation[ i ].title +
									"\nDescription: " + _allProductInformation[ i ].description +
									"\nCurrency Code: " + _allProductInformation[ i ].currencyCode +
									"\nPrice: " + _allProductInformation[ i ].price +
									"\nIs Owned: " + _allProductInformation[ i ].isOwned;
			}
			else
			{
				externalDataElement = "Has external data: False";
			}

			string fullproductElement = "***Product: " +                         _allProductInformation[ i ].internalProductId +
										"***\n" +	productSupportString +
										"\n" +  externalDataElement + 
										"\n";

			GUIDebugManager.Instance.AddElement( i + 1, fullproductElement, float.MaxValue );
		}
	}
	#endregion

	#region Sorting
	/// <summary>
	/// Comparison used with List.Sort: ascending productNumber, nulls last and equal numbers tied.
	/// Example: numbers 3 and 1 return 1, so 1 comes first. List.Sort is unstable, so tied products
	/// may end up in either order.
	/// </summary>
	protected static int sortProducts( ProductInformation x, ProductInformation y )
	{
		if( x == y )
			return 0;

		// We will never have nulls in the list so, this is just a safe wrapper.
		if( ( x == null && y != null ) || ( x != null && y == null ) )
			return x == null ? 1 : -1;

		// Sort by productNumber ascending.
		if( x.productNumber == y.productNumber )
			return 0;

		if( x.productNumber < y.productNumber )
			return -1;

		return 1;
	}
	#endregion
}

/*
 * Owns the Loodsman and Polynom clients, the session context, and the sources and managers, each
 * of which receives this repository so it can reach the clients and the other components.
 * Components report changes through RaiseDataChangedEvent, which invokes DataChanged synchronously
 * on the calling thread. The constructor builds Context before it chooses ObjectsLinks, and as its
 * last step it blocks until the session has been switched to the checkout named in the context.
 */
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;

namespace Welletec.Vertical.Core.Loodsman;

internal class TechDataRepository : ITechDataRepository
{
    //Clients
    public LoodsmanClient LoodsmanClient { get; }

    public PolynomClient PolynomClient { get; }

	//Sources и Managers
    public ITechModel Model { get; private set; }

    public TechObjectsSource Objects { get; }

	public TechObjectsLinksSourceBase ObjectsLinks { get; } //либо статические, либо динамические по контексту

	public TechObjectsDynamicLinksSource ObjectsDynamicLinks { get; } //динамические связи, независимо от контекста

    public TechObjectsStaticLinksSource ObjectsStaticLinks { get; } //статические связи, независимо от контекста

    public ITechObjectsConfigurationsSource ObjectsConfigurations { get; }

    public TechCheckoutsSource Checkouts { get; }

    public TechDataContext Context { get; }

	public TechTemplateManager TemplateManager { get; }

	public TechCustomDataManager CustomDataManager { get; }

	public TechBatchOperations BatchOperations { get; }

    public TechDocumentationManager DocumentationManager { get; }

    //Events
    public event EventHandler<TechDataChangedEventArgs>? DataChanged;

	public void RaiseDataChangedEvent(TechDataChangedEventArgs e)
	{
		// With no subscribers this does nothing; an exception thrown by a subscriber propagates to
		// the raising method after its server call has already completed.
		DataChanged?.Invoke(this, e);
	}
	
	public TechDataRepository(LoodsmanClient loodsmanClient, PolynomClient polynomClient, ITechModel model, TechDataContextDto context, TechUserInfoDto user)
	{
		LoodsmanClient = loodsmanClient;
		PolynomClient = polynomClient;
		Model = model;
		Objects = new TechObjectsSource(this);
		// Checkouts must exist before ConnectToContextCheckout runs at the end of the constructor,
		// because that method uses it.
		Checkouts = new TechCheckoutsSource(this);
		Context = new TechDataContext(context, user);
		ObjectsDynamicLinks = new TechObjectsDynamicLinksSource(this);
		ObjectsStaticLinks = new TechObjectsStaticLinksSource(this);
		// Context has to be built first because its settings pick the links source: empty settings
		// select static links, anything else selects dynamic links.
		ObjectsLinks = Context.DynamicModeSettings.IsEmpty ? ObjectsStaticLinks : ObjectsDynamicLinks;
		TemplateManager = new TechTemplateManager(this);
		CustomDataManager = new TechCustomDataManager(this);
		BatchOperations = new TechBatchOperations(this);
		ObjectsConfigurations = new TechObjectsConfigurationsSource(this);
		DocumentationManager = new TechDocumentationManager(this);

		// Blocks the constructor until the session switch ends; a failure comes out as the
		// original exception.
		Task.Run(() => ConnectToContextCheckout(CancellationToken.None)).GetAwaiter().GetResult();
	}

	private async Task ConnectToContextCheckout(CancellationToken cancellationToken)
	{
		if (Context.CheckoutId <= 0) //если чекаут в контексте не указан, то ничего не делаем и остаемся в мастере
		{
			return;
		}

		var expectedCheckOutId = Context.CheckoutId.ToString(); //ожидаемый чекаут полинома
		// The comparison is by string: a context id of 17 becomes "17", and only an exact textual
		// match with the server's reply skips the switch.
		var curCheckOutId = await Checkouts.GetCurrentId(cancellationToken); //текущий чекаут полинома
		if (expectedCheckOutId != curCheckOutId) //если чекауты не совпадают
		{
			// The session is cloned before the lookup, so it is switched even when GetById then
			// finds no checkout to connect.
			await LoodsmanClient.Auth.CloneSessionAsync(string.Empty, cancellationToken); //создаем копию сессии в мастер базе
			var checkout = await Checkouts.GetById(Context.CheckoutId, cancellationToken); //получаем чекаут по id из контекста
			// If the context id is not listed on the server, the method returns without error and
			// no checkout is connected.
			if (checkout != null)
			{
				await checkout.Connect(cancellationToken);
			}
		}
	}

	#region Explicit Members

	ITechModel ITechDataRepository.Model => Model;

    ITechObjectsSource ITechDataRepository.Objects => Objects;

    ITechCheckoutsSource ITechDataRepository.Checkouts => Checkouts;

    ITechObjectsLinksSource ITechDataRepository.ObjectsLinks => ObjectsLinks;

	ITechObjectsDynamicLinksSource ITechDataRepository.ObjectsDynamicLinks => ObjectsDynamicLinks;

	ITechObjectsLinksSource ITechDataRepository.ObjectsStaticLinks => ObjectsStaticLinks;

    ITechDataContext ITechDataRepository.Context => Context;

	ITechTemplateManager ITechDataRepository.TemplateManager => TemplateManager;

	ITechCustomDataManager ITechDataRepository.CustomDataManager => CustomDataManager;

	ITechBatchOperations ITechDataRepository.BatchOperations => BatchOperations;

    ITechObjectsConfigurationsSource ITechDataRepository.ObjectsConfigurations => ObjectsConfigurations;

    ITechDocumentationManager ITechDataRepository.DocumentationManager => DocumentationManager;

    #endregion
}

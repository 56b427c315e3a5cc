/*
 * Wraps one checkout record from the Loodsman server and turns its operations into calls on the
 * repository's Loodsman client, mostly addressing the checkout by its integer Id as a string plus
 * the client's database name. SaveChanges, ApplyChanges and RejectChanges first await the server
 * call and only then raise the repository's DataChanged event with a message of the matching type
 * carrying the checkout Id, so if the server call throws, no event goes out. Connect, Disconnect,
 * AddObject and Rename raise no event. The explicit interface members only forward to the class
 * methods.
 */
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

internal class TechCheckout : ITechCheckout
{
	public TechDataRepository Repository { get; }

	public int Id { get; }

	public string Description { get; }

	public DateTime CreationDate { get; }

	public int ObjectId { get; }

	/// <summary>
	/// Copies the DTO's fields and keeps the repository, through which every operation reaches the
	/// Loodsman client and raises change events.
	/// </summary>
	public TechCheckout(TechCheckoutDto data, TechDataRepository repository)
	{
		Repository = repository;
		Id = data.Id;
		Description = data.Description;
		CreationDate = data.CreationDate;
		ObjectId = data.ObjectId;
	}

	public async Task Connect(CancellationToken cancellationToken){
		// Connect passes the checkout name and database as separate arguments, while the other
		// checkout calls pack them into a CheckOutInDbInputDto.
		await Repository.LoodsmanClient.CheckOut.ConnectToCheckOutAsync(Id.ToString(), Repository.LoodsmanClient.Database, cancellationToken);
	}

	public async Task Disconnect(CancellationToken cancellationToken) {
		CheckOutInDbInputDto dto = new CheckOutInDbInputDto
		{
			CheckOutName = Id.ToString(),
			DbName = Repository.LoodsmanClient.Database
		};
		await Repository.LoodsmanClient.CheckOut.DisconnectCheckOutAsync(dto, cancellationToken);
	}

	public async Task SaveChanges(CancellationToken cancellationToken)
	{
		CheckOutInDbInputDto dto = new CheckOutInDbInputDto
		{
			CheckOutName = Id.ToString(),
			DbName = Repository.LoodsmanClient.Database
		};
		await Repository.LoodsmanClient.CheckOut.SaveChanges2Async(dto, cancellationToken);
		// The message carries no extra data, only the checkout Id and the operation type.
		ServerMessageDto message = new ServerMessageDto(Id, ServerMessageType.CheckoutSaveChanges, null);
		Repository.RaiseDataChangedEvent(new TechDataChangedEventArgs(message));
	}

	public async Task ApplyChanges(CancellationToken cancellationToken)
	{
		CheckOutInDbInputDto dto = new CheckOutInDbInputDto
		{
			CheckOutName = Id.ToString(),
			DbName = Repository.LoodsmanClient.Database
		};
		// Check-in follows the same pattern as SaveChanges: server call first, then a
		// CheckoutApplyChanges notification.
		await Repository.LoodsmanClient.CheckOut.CheckIn2Async(dto, cancellationToken);
		ServerMessageDto message = new ServerMessageDto(Id, ServerMessageType.CheckoutApplyChanges, null);
		Repository.RaiseDataChangedEvent(new TechDataChangedEventArgs(message));
	}

	public async Task RejectChanges(CancellationToken cancellationToken)
	{
		CheckOutInDbInputDto dto = new CheckOutInDbInputDto
		{
			CheckOutName = Id.ToString(),
			DbName = Repository.LoodsmanClient.Database
		};
		// A cancelled or failed server call throws before the CheckoutRejectChanges message is
		// built.
		await Repository.LoodsmanClient.CheckOut.CancelCheckOut2Async(dto, cancellationToken);
		ServerMessageDto message = new ServerMessageDto(Id, ServerMessageType.CheckoutRejectChanges, null);
		Repository.RaiseDataChangedEvent(new TechDataChangedEventArgs(message));
	}

	public async Task AddObject(int objectId, CancellationToken cancellationToken)
	{
		// The object id is sent as IdVersion with IsRoot set to false.
		AddToCheckOutInputDto dto = new AddToCheckOutInputDto
		{
			IdVersion = objectId,
			IsRoot = false
		};
		await Repository.LoodsmanClient.CheckOut.AddToCheckOutAsync(dto, cancellationToken);
	}

	private async Task Rename(string name, CancellationToken cancellationToken)
	{
		RenameCheckoutInputDto dto = new RenameCheckoutInputDto
		{
			NewName = name
		};
		// Rename sends the integer Id directly rather than its string form; it is private and
		// reachable only through ITechCheckout.Rename.
		await Repository.LoodsmanClient.CheckOut.NameAsync(Id, dto, cancellationToken);
	}

	private TechCheckoutDto ToDto()
	{
		// CreationDate goes through ToUniversalTime, which treats a value of Unspecified kind as
		// local time before converting.
		return new TechCheckoutDto
		{
			Id = Id,
			Description = Description,
			CreationDate = CreationDate.ToUniversalTime(),
			ObjectId = ObjectId
		};
	}

	#region Explicit Members

	int ITechCheckout.Id => Id;

	string ITechCheckout.Description => Description;

	DateTime ITechCheckout.CreationDate => CreationDate;

	int ITechCheckout.ObjectId => ObjectId;

	async Task ITechCheckout.Connect(CancellationToken cancellationToken) { await Connect(cancellationToken); }

	async Task ITechCheckout.Disconnect(CancellationToken cancellationToken) { await Disconnect(cancellationToken); }

	async Task ITechCheckout.SaveChanges(CancellationToken cancellationToken) { await SaveChanges(cancellationToken); }

	async Task ITechCheckout.ApplyChanges(CancellationToken cancellationToken) { await ApplyChanges(cancellationToken); }

	async Task ITechCheckout.RejectChanges(CancellationToken cancellationToken) { await RejectChanges(cancellationToken); }

	async Task ITechCheckout.AddObject(int objectId, CancellationToken cancellationToken) { await AddObject(objectId, cancellationToken); }

	async Task ITechCheckout.Rename(string name, CancellationToken cancellationToken) { await Rename(name, cancellationToken); }

	TechCheckoutDto ITechCheckout.ToDto() { return ToDto(); }

	#endregion
}

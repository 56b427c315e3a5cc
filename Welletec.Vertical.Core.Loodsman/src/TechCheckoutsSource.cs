/*
 * Creates, lists and looks up checkouts on the Loodsman server and wraps each result in a
 * TechCheckout tied to the same repository. Creation runs through CreateAndNotifyCheckout:
 * CreateCheckout asks the server for a new checkout, parses the returned string as an integer id
 * and re-reads it through GetById, and only after that succeeds is a CheckoutCreated message
 * raised on the repository. Server errors in the queries are rethrown as
 * TechDataRepositoryException with the original as inner exception, while a lookup that finds
 * nothing returns null. GetCurrentId returns the cached id when one is set and otherwise asks the
 * server.
 */
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

internal class TechCheckoutsSource : ITechCheckoutsSource
{
	private readonly TechDataRepository _Repository;
	private readonly string? _CurrentCheckOutId;

	public TechCheckoutsSource(TechDataRepository repository)
	{
		_Repository = repository;
		_CurrentCheckOutId = null; //чекаут Polynom при старте = null
	}

	public async Task<TechCheckout> Create(ITechObject obj, CancellationToken cancellationToken)
	{
		// Any nonzero CheckoutId, negative ones included, is rejected before the server is
		// contacted.
		if (obj.CheckoutId != 0) //проверка, что объект не заблокирован ни в каком чекауте
		{
			throw new ArgumentException(string.Format(Resources.ObjectIsAlreadyLockedInCheckout, obj.CheckoutId));
		}

		return await CreateAndNotifyCheckout(obj,cancellationToken);
	}

	/// <summary>
	/// Passing null makes the server call receive null type, name and version, and the
	/// CheckoutCreated message carries no data.
	/// </summary>
	private async Task<TechCheckout> Create(CancellationToken cancellationToken)
	{
		return await CreateAndNotifyCheckout(null,cancellationToken);
	}

	private async Task<TechCheckout> CreateAndNotifyCheckout(ITechObject? obj,CancellationToken cancellationToken)
	{
		var checkout = await CreateCheckout(obj,cancellationToken);
		// For object-based creation the message data holds the object's Id as RootId; an object
		// with Id 42 gives RootId 42.
		var data = obj == null ? null : new ChangeCheckoutDataDto { RootId = obj.Id };
		var message = new ServerMessageDto(checkout.Id, ServerMessageType.CheckoutCreated, data);
		_Repository.RaiseDataChangedEvent(new TechDataChangedEventArgs(message));

		return checkout;
	}

	private async Task<TechCheckout> CreateCheckout(ITechObject? obj, CancellationToken cancellationToken)
	{
		string? checkOutIdStr;
		try
		{
			// With a null obj every descriptive argument becomes null through the null-conditional
			// chain.
			checkOutIdStr = await _Repository.LoodsmanClient.CheckOut.CheckOutAsync(obj?.Type.Name, obj?.Name, obj?.Version, null, cancellationToken);
		}
		catch (Exception ex)
		{
			// Every exception from the server call, including cancellation, is wrapped into
			// TechDataRepositoryException.
			throw new TechDataRepositoryException(Resources.FailedToCreateCheckout, ex);
		}


		// TryParse fails on null, empty or non-numeric replies such as "abc", which all end in
		// FailedToParseCheckoutId; a reply of "17" yields id 17.
		if (!int.TryParse(checkOutIdStr, out var checkOutId))
		{
			throw new TechDataRepositoryException(Resources.FailedToParseCheckoutId);
		}

		// Re-reading the new checkout fills Description and CreationDate from the server list; if
		// the id is absent this throws rather than returning null.
		var result = await GetById(checkOutId,cancellationToken);
		if (result == null)
		{
			throw new TechDataRepositoryException(Resources.FailedToGetCreatedCheckout);
		}

		return result;
	}

	public async Task<IReadOnlyList<TechCheckout>> GetAll(CancellationToken cancellationToken)
	{
		try
		{
			// Only items of the mode-2 output type are kept; other item types in the reply are
			// dropped silently.
			var result = await _Repository.LoodsmanClient.Metadata.GetInfoAboutCurrentBaseAsync(2, cancellationToken);
			var list = result.OfType<GetInfoAboutCurrentBaseInfoMode2OutputDto>().ToList(); //сделал ToList, чтобы ковариаэность работала

			// Each item is converted by the mode-2 ConvertDto overload, which also fills ObjectId
			// from IdVersion.
			return list.Select(item => new TechCheckout(ConvertDto(item), _Repository)).ToList();
		}
		catch (Exception ex)
		{
			throw new TechDataRepositoryException(Resources.FailedToGetCheckoutList, ex);
		}
	}

	public async Task<TechCheckout?> GetById(int id, CancellationToken cancellationToken)
	{
		try
		{
			// The whole mode-21 list is fetched and searched on the client by CheckOutName.
			var result = await _Repository.LoodsmanClient.Metadata.GetInfoAboutCurrentBaseAsync(21, cancellationToken);
			var list = result.OfType<GetInfoAboutCurrentBaseInfoMode21OutputDto>().ToList();

			// List.Find returns the first match, so later entries with the same CheckOutName are
			// ignored.
			var item = list.Find(item => item.CheckOutName == id);
			if (item == null)
			{
				return null;
			}

			return new TechCheckout(ConvertDto(item), _Repository);
		}
		catch (Exception ex)
		{
			throw new TechDataRepositoryException(Resources.FailedToGetCheckoutById, ex);
		}
	}

	public async Task<string> GetCurrentId(CancellationToken cancellationToken)
	{
		// A cached id short-circuits the server call.
		if (_CurrentCheckOutId is not null)
		{
			return _CurrentCheckOutId;
		}

		try
		{
			var result = await _Repository.LoodsmanClient.CheckOut.CurrentCheckOutAsync(cancellationToken);
			// A null server reply is returned as an empty string, so callers always get a non-null
			// value.
			return result ?? string.Empty;
		}
		catch (Exception ex)
		{
			throw new TechDataRepositoryException(Resources.FailedToGetCurrentCheckout, ex);
		}
	}

	public async Task UnlockObject(ITechObject obj, CancellationToken cancellationToken)
	{
		try
		{
			await _Repository.LoodsmanClient.CheckOut.UnlockObject(obj.Id, cancellationToken);
		}
		catch (Exception ex)
		{
			throw new TechDataRepositoryException(Resources.FailedToUnlockObject, ex);
		}
	}

	public async Task<ITechCheckout?> GetByObjectId(int objId, CancellationToken cancellationToken)
	{
		try
		{
			// The version is looked up by id alone, with empty strings for the other three
			// arguments.
			var result = await _Repository.LoodsmanClient.ObjectInfo.GetInfoAboutVersionAsync(string.Empty, string.Empty, string.Empty, objId, 12, cancellationToken);

			// Only the first result item counts; if the reply is null, empty, or its first item is
			// not the mode-12 type, the method returns null.
			var dto = (result?.FirstOrDefault()) as GetInfoAboutVersionMode12OutputDto;
			if (dto == null)
			{
				return null;
			}
			
			// The checkout built here has no Description, and its ObjectId is the queried objId
			// rather than a server value.
			return new TechCheckout(
				new TechCheckoutDto
				{
					Id = dto.CheckOutName,
					CreationDate = dto.Date,
					ObjectId = objId
				}
				, _Repository);
			
		}
		catch (Exception ex)
		{
			throw new TechDataRepositoryException(Resources.FailedToGetCheckoutByObjectId, ex);
		}
	}

	/// <summary>
	/// The mode-21 conversion does not set ObjectId.
	/// </summary>
	private TechCheckoutDto ConvertDto(GetInfoAboutCurrentBaseInfoMode21OutputDto from)
	{
		return new TechCheckoutDto
		{
			Id = from.CheckOutName,
			Description = from.Description,
			CreationDate = from.DateOfCreate
		};
	}

	/// <summary>
	/// The mode-2 conversion maps Product to Description and IdVersion to ObjectId.
	/// </summary>
	private TechCheckoutDto ConvertDto(GetInfoAboutCurrentBaseInfoMode2OutputDto from)
	{
		return new TechCheckoutDto
		{
			Id = from.CheckoutName,
			Description = from.Product,
			CreationDate = from.DateOfCreate,
			ObjectId = from.IdVersion
		};
	}

	#region Explicit Members

	async Task<ITechCheckout> ITechCheckoutsSource.Create(ITechObject obj, CancellationToken cancellationToken) { return await Create(obj, cancellationToken); }

	async Task<ITechCheckout> ITechCheckoutsSource.Create(CancellationToken cancellationToken) { return await Create(cancellationToken); }

	async Task<IReadOnlyList<ITechCheckout>> ITechCheckoutsSource.GetAll(CancellationToken cancellationToken) { return await GetAll(cancellationToken); }

	async Task<ITechCheckout?> ITechCheckoutsSource.GetById(int id, CancellationToken cancellationToken) { return await GetById(id, cancellationToken); }

	async Task<string> ITechCheckoutsSource.GetCurrentId(CancellationToken cancellationToken) { return await GetCurrentId(cancellationToken); }

	Task ITechCheckoutsSource.UnlockObject(ITechObject obj, CancellationToken cancellationToken) { return UnlockObject(obj,cancellationToken); }

	async Task<ITechCheckout?> ITechCheckoutsSource.GetByObjectId(int objId, CancellationToken cancellationToken) { return await GetByObjectId(objId,cancellationToken); }

	#endregion
}

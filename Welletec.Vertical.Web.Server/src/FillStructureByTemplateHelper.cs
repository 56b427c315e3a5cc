/*
 * Copies the operations of a template technology under a target object, and checks whether objects
 * may serve as target or template roots. FillStructureByTemplate reads the template's operation
 * links and copies them concurrently, with at most Globals.BatchSize copies in flight. It links
 * each copy to its template operation and makes the target depend on the template when anything
 * was produced. It then orders the new links by the template's position attribute. The two
 * validators only throw or return, and FillStructureByTemplate does not call them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Server;
using Welletec.Vertical.Web.Server.Configuration;

namespace Welletec.Vertical.Web.Server;

internal class FillStructureByTemplateHelper
{
	private readonly ITechDataRepository _Repository;

	[TechConstant]
	private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

	[TechConstant]
	private readonly string _TEMPLATE_OPER_LINK_TYPE = string.Empty;

	[TechConstant]
	private readonly string _TEMPLATE_LINK_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_OPERATION_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_TECHNOLOGY_OPER_LINK_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_WORKSHOP_TYPE = string.Empty;

	[TechConstant]
	private readonly string _COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE = string.Empty;

	public FillStructureByTemplateHelper(ITechDataRepository repository)
	{
		_Repository = repository;
		// The readonly [TechConstant] fields start as empty strings and are set nowhere else in
		// this class, so any other value they hold comes from this call. Every type and link
		// lookup below reads them.
		_Repository.Model.Constants.FillConstantFieldsValues(this);
	}

	public async Task<IReadOnlyList<TechObjectCopyResult>> FillStructureByTemplate(ITechObject targetRoot, ITechObject templateRoot, CancellationToken cancellationToken)
	{
		if (targetRoot == null)
		{
			throw new ArgumentNullException("targetRoot");
		}
		if (templateRoot == null)
		{
			throw new ArgumentNullException("templateRoot");
		}
		// Both link types are resolved and checked before anything is copied, so a model lacking
		// either one fails with no changes. The depends-on link must also be allowed forward from
		// the target's type to the template's type.
		ITechLinkType dependsOnLink = _Repository.Model.LinksTypes.GetByName(_TEMPLATE_LINK_TYPE);
		if (dependsOnLink == null)
		{
			throw new InvalidOperationException(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _TEMPLATE_LINK_TYPE));
		}
		if (!dependsOnLink.Model.ObjectsTypesLinks.Contains(targetRoot.Type, templateRoot.Type, dependsOnLink, TechObjectsTypesLinkDirection.Forward))
		{
			throw new InvalidOperationException(Resources.LinkIsMissingBetweenSelectedObjectAndTechnologyInModel);
		}
		ITechLinkType usesLink = _Repository.Model.LinksTypes.GetByName(_TEMPLATE_OPER_LINK_TYPE);
		if (usesLink == null)
		{
			throw new InvalidOperationException(string.Format(Resources.LinkIsMissingOrNotConfiguredInModel, _TEMPLATE_OPER_LINK_TYPE));
		}
		IReadOnlyList<ITechObjectsLink> operations = await _Repository.ObjectsStaticLinks.Find(templateRoot, _COMMON_TECHNOLOGY_OPER_LINK_TYPE, _COMMON_OPERATION_TYPE, TechObjectsTypesLinkDirection.Forward, cancellationToken);
		List<TechObjectCopyResult> result = new List<TechObjectCopyResult>();
		// Written by several copy tasks at once. It maps the Id of each template operation link to
		// the link created for its copy, and the ordering step at the end reads it.
		ConcurrentDictionary<int, ITechObjectsLink> mapping = new ConcurrentDictionary<int, ITechObjectsLink>();
		SemaphoreSlim semaphore = new SemaphoreSlim(Globals.BatchSize, Globals.BatchSize);
		List<Task<TechObjectCopyResult>> tasks = new List<Task<TechObjectCopyResult>>();
		foreach (ITechObjectsLink operation in operations)
		{
			// With a batch size of 4 and 10 operations, the fifth task starts only after one of
			// the first four has finished and released its slot.
			await semaphore.WaitAsync();
			tasks.Add(Task.Run(async delegate
			{
				// When this type check fails, the task yields an entry with only a message in
				// Descriptions and no copy. When CanCreateCopy is false, the task yields null,
				// which is dropped from the results.
				if (!usesLink.Model.ObjectsTypesLinks.Contains(operation.Object2.Type, operation.Object2.Type, usesLink, TechObjectsTypesLinkDirection.Forward))
				{
					string message = string.Format(Resources.ObjectNoLinkToType, operation.Object2.Name + " (" + operation.Object2.Type.Name + ")", usesLink.Name, operation.Object2.Type.Name);
					return new TechObjectCopyResult
					{
						Descriptions = new List<string> { message }
					};
				}
				if (await operation.CanCreateCopy(cancellationToken))
				{
					TechObjectCopyResult operationCopy = await _Repository.Objects.CreateCopy(targetRoot, operation, false, cancellationToken);
					if (operationCopy.Object != null)
					{
						await operationCopy.Object.Links.Create(operation.Object2, usesLink, cancellationToken);
					}
					if (operationCopy.Link != null)
					{
						mapping[operation.Id] = operationCopy.Link;
					}
					return operationCopy;
				}
				return null;
			}).ContinueWith(delegate(Task<TechObjectCopyResult> t)
			{
				// The continuation runs however the copy task ended, so the slot is released even
				// after a failure. t.Result then rethrows that failure inside an
				// AggregateException, which surfaces at Task.WhenAll.
				semaphore.Release();
				return t.Result;
			}));
		}
		await Task.WhenAll(tasks);
		result = (from item in tasks
			where item.Result != null
			select item.Result).ToList();
		// Any kept entry creates the depends-on link, even one that holds only a message.
		if (result.Any())
		{
			await targetRoot.Links.Create(templateRoot, dependsOnLink, cancellationToken);
		}
		if (!mapping.Any())
		{
			return result;
		}
		// A missing constant yields an empty name. If no attribute type matches that name, the
		// ordering step is skipped.
		string positionAttributeName = _Repository.Model.Constants.GetByName("POSITION_CONTROL_LINK_ATTR")?.Value ?? string.Empty;
		ITechAttributeType positionAttribute = _Repository.Model.AttributesTypes.GetByName(positionAttributeName);
		if (positionAttribute == null)
		{
			return result;
		}
		IReadOnlyList<ITechObjectsLinkAttribute> positionAttributes = await _Repository.BatchOperations.GetLinksAttributesValues(operations, positionAttribute, cancellationToken);
		// Values are fetched for all template operation links; links that were not copied find no
		// entry in mapping. Each value must be an IntegerValue or the cast throws. SetOrder(null)
		// is called in ascending position order: with positions A=3, B=1, C=2, the calls go to the
		// copies of B, C, then A.
		foreach (ITechObjectsLinkAttribute attribute in from item in positionAttributes
			orderby ((IntegerValue)item.Value).Value
			select item)
		{
			ITechObjectsLink newLink;
			if (mapping.TryGetValue(attribute.Link.Id, out newLink))
			{
				await newLink.SetOrder(null, cancellationToken);
			}
		}
		return result;
	}

	/// <summary>
	/// A valid target is a technology-type object that does not yet depend on a template and is not
	/// read-only. If it is also a workshop, the technology at Object1 of its first technology link,
	/// in either direction, must be Single. Otherwise the object itself must be Single and have no
	/// forward workshop link. Anything else fails with UnsupportedObjectType.
	/// </summary>
	public async Task ValidateTargetRoot(ITechObject target, CancellationToken cancellationToken)
	{
		if (target == null)
		{
			throw new ArgumentNullException("target");
		}
		if (target.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
		{
			if (await target.Links.Any(_TEMPLATE_LINK_TYPE, TechObjectsTypesLinkDirection.Forward, cancellationToken))
			{
				throw new InvalidOperationException(string.Format(Resources.TargetAlreadyDependsOnTemplate, target.DisplayName));
			}
			if (target.IsReadOnly)
			{
				throw new InvalidOperationException(Resources.ObjectIsReadonly);
			}
			if (target.IsInstanceOf(_COMMON_WORKSHOP_TYPE))
			{
				ITechObjectsLink technologyLink = (await target.Links.Find(_COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE, TechObjectsTypesLinkDirection.Any, _COMMON_TECHNOLOGY_TYPE, cancellationToken)).FirstOrDefault();
				if (technologyLink == null)
				{
					throw new InvalidOperationException(string.Format(Resources.WorkshopIsNotPartOfTechnology, target.DisplayName));
				}
				if (await _Repository.TemplateManager.GetTechnologyTemplatedType(technologyLink.Object1, cancellationToken) != TechTemplatedType.Single)
				{
					throw new InvalidOperationException(string.Format(Resources.WorkshopEntryMustBePartOfSingleTechnology, target.DisplayName));
				}
			}
			else
			{
				if (await _Repository.TemplateManager.GetTechnologyTemplatedType(target, cancellationToken) != TechTemplatedType.Single)
				{
					throw new InvalidOperationException(string.Format(Resources.SingleTechnologyExpected, target.DisplayName));
				}
				if (await target.Links.Any(_COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE, TechObjectsTypesLinkDirection.Forward, _COMMON_WORKSHOP_TYPE, cancellationToken))
				{
					throw new InvalidOperationException(Resources.WorkshopEntryDetected);
				}
			}
			return;
		}
		throw new InvalidOperationException(string.Format(Resources.UnsupportedObjectType, target.Type.Name));
	}

	/// <summary>
	/// A workshop template needs its first linked technology to be of type Template with no
	/// variative technologies. A technology template needs the same of itself, plus no forward
	/// workshop link. The workshop test runs first, so an object of both types is checked as a
	/// workshop.
	/// </summary>
	public async Task ValidateTemplateRoot(ITechObject template, CancellationToken cancellationToken)
	{
		if (template == null)
		{
			throw new ArgumentNullException("template");
		}
		if (template.IsInstanceOf(_COMMON_WORKSHOP_TYPE))
		{
			IReadOnlyList<ITechObjectsLink> workshopTechnologyLinks = await template.Links.Find(_COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE, TechObjectsTypesLinkDirection.Any, _COMMON_TECHNOLOGY_TYPE, cancellationToken);
			ITechObjectsLink technologyLink = workshopTechnologyLinks.FirstOrDefault();
			if (technologyLink == null)
			{
				throw new InvalidOperationException(string.Format(Resources.WorkshopIsNotPartOfTechnology, template.DisplayName));
			}
			if (await _Repository.TemplateManager.GetTechnologyTemplatedType(technologyLink.Object1, cancellationToken) != TechTemplatedType.Template)
			{
				throw new InvalidOperationException(string.Format(Resources.WorkshopEntryMustBePartOfTemplateTechnology, template.DisplayName));
			}
			if (await _Repository.TemplateManager.HasVariativeTechnologies(technologyLink.Object1, cancellationToken))
			{
				throw new InvalidOperationException(Resources.TechnologyInstanseDetected);
			}
		}
		else if (template.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
		{
			if (await _Repository.TemplateManager.GetTechnologyTemplatedType(template, cancellationToken) != TechTemplatedType.Template)
			{
				throw new InvalidOperationException(Resources.TemplateTechnologyExpected);
			}
			if (await template.Links.Any(_COMMON_TECHNOLOGY_WORKSHOP_LINK_TYPE, TechObjectsTypesLinkDirection.Forward, _COMMON_WORKSHOP_TYPE, cancellationToken))
			{
				throw new InvalidOperationException(Resources.WorkshopEntryDetected);
			}
			if (await _Repository.TemplateManager.HasVariativeTechnologies(template, cancellationToken))
			{
				throw new InvalidOperationException(Resources.TechnologyInstanseDetected);
			}
		}
		else
		{
			throw new InvalidOperationException(string.Format(Resources.UnsupportedObjectType, template.Type.Name));
		}
	}
}

/*
 * Turns a scene object into something the player can interact with: Interact builds three options,
 * basic, use and inspect, and hands them to GameEvents.OfferInteractions. Each option holds
 * delegates that call this class's hook methods with the actor captured, so tooltip, availability
 * and visibility are read when they are queried, not when the options are offered. Subclasses
 * supply the availability checks and effects, while visibility and tooltips have overridable
 * defaults.
 */
using System.Collections.Generic;
using InventorySystem;
using UnityEngine;

namespace InteractionSystem
{
	[RequireComponent(typeof(Outline), typeof(Collider))]
	public abstract class Interactable : MonoBehaviour, IInteractable
	{

		[SerializeField] private string basicInteractionTooltip = "<BASIC INTERACTION>";

		public virtual void Interact(Interactor actor)
		{
			// The list order is basic, use, inspect. getAction wraps each effect in a second
			// lambda, so nothing runs until the returned action is invoked.
			var interactions = new List<Interaction>()
			{
				new Interaction(getTooltip: () => GetBasicTooltip(actor),
					getAction: () => () => OnBasic(actor),
					getIsAvailable: () => CanBasic(actor),
					getIsVisible: () => IsBasicVisible(actor)),

				new Interaction(getTooltip: () => GetUseTooltip(actor),
					getAction: () => () => OnUse(actor),
					getIsAvailable: () => CanUse(actor),
					getIsVisible: () => IsUseVisible(actor)),

				new Interaction(getTooltip: () => GetInspectTooltip(actor),
					getAction: () => () => OnInspect(actor),
					getIsAvailable: () => CanInspect(actor),
					getIsVisible: () => IsInspectVisible(actor)),
			};

			GameEvents.Instance.OfferInteractions(interactions);

			Debug.Log("Started interaction with " + gameObject.name);
		}

		protected abstract bool CanInspect(Interactor actor);
		protected abstract bool CanUse(Interactor actor);
		protected abstract bool CanBasic(Interactor actor);
		protected abstract void OnInspect(Interactor actor);
		protected abstract void OnUse(Interactor actor);
		protected abstract void OnBasic(Interactor actor);

		protected virtual bool IsInspectVisible(Interactor actor) => true;
		protected virtual bool IsUseVisible(Interactor actor) => true;
		protected virtual bool IsBasicVisible(Interactor actor) => true;

		protected virtual string GetInspectTooltip(Interactor actor) => "Inspect";
		/// <summary>
		/// With no inventory manager or no active item, the tooltip reads "Use &lt;&gt;".
		/// </summary>
		protected virtual string GetUseTooltip(Interactor actor) => $"Use {InventoryManager.Instance?.GetActiveItem()?.itemName ?? "<>"}";
		protected virtual string GetBasicTooltip(Interactor actor) => basicInteractionTooltip;
	}

}

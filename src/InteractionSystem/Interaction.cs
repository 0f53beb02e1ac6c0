/*
 * Wraps four delegates behind IInteraction, and each getter invokes its delegate on every call, so
 * tooltip, action, availability and visibility reflect the current state rather than the values at
 * construction.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace InteractionSystem
{
	public class Interaction : IInteraction
	{
		readonly Func<string> getTooltip;
		readonly Func<Action> getAction;
		readonly Func<bool> getIsAvailable;
		readonly Func<bool> getIsVisible;

		public Interaction(Func<string> getTooltip, Func<Action> getAction, Func<bool> getIsAvailable, Func<bool> getIsVisible)
		{
			this.getTooltip = getTooltip;
			this.getAction = getAction;
			this.getIsAvailable = getIsAvailable;
			this.getIsVisible = getIsVisible;
		}

		public string GetTooltip() => this.getTooltip.Invoke();

		/// <summary>
		/// Returns the action without running it.
		/// </summary>
		public Action GetAction() => this.getAction.Invoke();

		public bool GetIsAvailable() => getIsAvailable.Invoke();
		public bool GetIsVisible() => getIsVisible.Invoke();
	}
}

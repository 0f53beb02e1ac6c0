/*
 * Contract exposing an interaction's tooltip text, its Action callback, and availability and
 * visibility flags.
 */
using System;

namespace InteractionSystem
{
    public interface IInteraction
    {
        public string GetTooltip();
        public Action GetAction();
        public bool GetIsAvailable();
        public bool GetIsVisible();
    }
}

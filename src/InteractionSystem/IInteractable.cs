namespace InteractionSystem
{
    /// <summary>
    /// The interface returns nothing, so each implementer alone decides what a click does.
    /// </summary>
    public interface IInteractable
    {
        /// <summary>
        /// This method is called when the player clicks on the object.
        /// </summary>
        /// <param name="actor">
        /// The actor who interacts with the object.
        /// </param>
        public void Interact(Interactor actor);
    }
}

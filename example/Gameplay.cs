namespace Example
{
    public static partial class Scenes
    {
        static void Station()
        {
        }

        static void DialogueSystem()
        {
        }

        static void Inventory()
        {
        }
    }
}

/*
 * Exercises the inventory end to end: the item catalog, InventoryManager's list, change event and
 * active item, the InventoryUI window, the ItemFrame slider, the debugger component and handing an
 * item to an NPC. The window's CanvasGroup alpha is read as open at 1 and hidden at 0. Tests start
 * the game, drive input and time with Run commands such as "CycleItem 1" or "wait 0.3", and check
 * state after those waits.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using InventorySystem;
using InventorySystem.UI;
using Progress;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class InventoryTests : World
    {
        static InventoryManager Inventory => InventoryManager.Instance;
        static CanvasGroup Window => Find("InventoryUI").GetComponent<CanvasGroup>();
        static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void CatalogHoldsEveryItemAssetAndFindsThemById()
        {
            // Exactly three item assets are expected. Id 2 resolves to the same Locker Key
            // instance that ItemAsset returns, and an unknown id such as 99 yields null.
            Assert.Equal(3, InventoryCatalog.AllItems.Count);
            Assert.Equal("Locker Key", InventoryCatalog.GetItem(2).itemName);
            Assert.Same(ItemAsset("Locker Key"), InventoryCatalog.GetItem(2));
            Assert.Null(InventoryCatalog.GetItem(99));
        }

        [Fact]
        public void AddAndRemoveRaiseTheChangeAndTheSliderLaysOutItsFrames()
        {
            StartGame();
            var changes = 0;
            Inventory.OnInventoryChanged += () => changes++;

            Inventory.Add(ItemAsset("Locker Key"));
            Inventory.Add(ItemAsset("Sedative"));
            Run("wait 0.3");
            var icon = Find("HeldItemIcon");
            Assert.Equal(2, changes);
            Assert.Equal(new[] { ItemAsset("Locker Key"), ItemAsset("Sedative") }, Inventory.Items);
            var frames = Object.FindObjectsOfType<ItemFrame>().Select(f => f.transform).ToList();
            Assert.Equal(2, frames.Count);
            // Layout traced from the two frames: the first found sits at x 0, lifted 20 on y, and
            // the next sits 110 to its right. After one scroll the first moves to x -110 and loses
            // the lift, so each step shifts frames by 110.
            Assert.Equal(new Vector3(0, 20, 0), frames[0].localPosition);
            Assert.Equal(new Vector3(110, 0, 0), frames[1].localPosition);
            Assert.Equal("Locker Key", icon.GetComponent<Image>().sprite.name);
            Assert.Equal(1, Count("interaction_optionhover"));

            // Of these two CycleItem commands only one scrolls: the frame moves a single step and
            // the hover count rises from 1 to 2. This is consistent with CycleItem opening the
            // window before it scrolls, as the next test checks.
            Run("CycleItem 1", "CycleItem 1", "wait 0.3");
            Assert.Equal(new Vector3(-110, 0, 0), frames[0].localPosition);
            Assert.Equal(2, Count("interaction_optionhover"));
            // Removing the selected Sedative makes the remaining Locker Key active. Removing the
            // last item leaves no active item, hides the held icon and leaves no ItemFrame to
            // find.
            Inventory.Remove(ItemAsset("Sedative"));
            Assert.Same(ItemAsset("Locker Key"), Inventory.GetActiveItem());
            Inventory.Remove(ItemAsset("Locker Key"));
            Assert.Null(Inventory.GetActiveItem());
            Assert.False(icon.gameObject.activeSelf);
            Assert.Empty(Object.FindObjectsOfType<ItemFrame>());
        }

        [Fact]
        public void CycleItemOpensFirstThenScrollsClampedAndClosesItselfLater()
        {
            StartGame();
            Inventory.Add(ItemAsset("Locker Key"));
            Inventory.Add(ItemAsset("Sedative"));

            Run("CycleItem 1", "wait 0.3");
            Assert.Equal(1f, Window.alpha);
            Assert.Same(ItemAsset("Locker Key"), Inventory.GetActiveItem());

            // Scrolling is clamped, not wrapping: from Locker Key, two +1 steps stop at Sedative,
            // the last item, and two -1 steps stop back at Locker Key.
            Run("CycleItem 1", "CycleItem 1");
            Assert.Equal("Sedative", Text("ItemName"));
            Assert.Equal("Calms a racing heart. Handle with care.", Text("ItemDescription"));
            Run("CycleItem -1", "CycleItem -1");
            Assert.Equal("Locker Key", Text("ItemName"));

            // Auto close traced from the waits: the window is still fully open 2.9 s after the
            // last input and fully hidden by 4.1 s.
            Run("wait 2.9");
            Assert.Equal(1f, Window.alpha);
            Run("wait 1.2");
            Assert.Equal(0f, Window.alpha);
        }

        [Fact]
        public void EmptyInventoryScrollsToNothingAndKeepOpenStaysUntilClosed()
        {
            StartGame();
            Run("CycleItem 1", "CycleItem -1");
            Assert.Equal("-", Text("ItemName"));
            Assert.Equal("Inventory is empty", Text("ItemDescription"));

            Run("wait 4");
            Assert.Equal(0f, Window.alpha);
            Run("CycleItem 1");
            Inventory.OpenInventory(true, true);
            Run("wait 5");
            Assert.Equal(1f, Window.alpha);
            Inventory.CloseInventory();
            Run("wait 0.5");
            // Half a second after CloseInventory the alpha is strictly between 0.01 and 0.99, so
            // closing fades rather than snapping shut.
            Assert.InRange(Window.alpha, 0.01f, 0.99f);

            // An Item built at runtime, outside the catalog, is still shown once added, and the
            // name text comes from itemName, not the asset name "New Item".
            var wrench = ScriptableObject.CreateInstance<Item>();
            wrench.name = "New Item";
            wrench.itemName = "Wrench";
            wrench.icon = new Sprite();
            Inventory.Add(wrench);
            Assert.Equal("Wrench", Text("ItemName"));
        }

        [Fact]
        public void DebuggerPushesItsItemOnceAndPopTakesAnEntry()
        {
            StartGame();
            var debugger = Object.FindObjectOfType<InventoryDebugger>();
            debugger.Set("push", true);
            Run("wait 0.1");
            Assert.Equal(new[] { ItemAsset("Sedative") }, Inventory.Items);
            Inventory.Add(ItemAsset("Locker Key"));

            var entries = debugger.Get<System.Collections.IList>("inventory");
            Assert.Equal(2, entries.Count);
            // Setting Pop on the first entry removes that entry's item, Sedative. The debugger's
            // entry list and read-only active item then follow the change.
            entries[0].Set("Pop", true);
            Run("wait 0.1");
            Assert.Equal(new[] { ItemAsset("Locker Key") }, Inventory.Items);
            Assert.Single(debugger.Get<System.Collections.IList>("inventory"));
            Assert.Same(ItemAsset("Locker Key"), debugger.Get<Item>("readOnly_activeItem"));
        }

        [Fact]
        public void KeyEHandsTheSelectedItemToTheNpcAndTheNextTalkGoesOnLineByLine()
        {
            StandBeside("Scientist", new Vector3(0, 0, -1.2f));
            Inventory.Add(ItemAsset("Sedative"));
            Run("Interact", "wait 6", "SkipDialogue", "wait 6", "SkipDialogue", "wait 4");
            Assert.Equal(1f, Window.alpha);

            // Key E hands over the selected Sedative: the inventory empties, the select sound
            // plays once, the window hides, and ScientistTreated ends up set.
            Run("key E", "wait 0.1");

            Assert.Empty(Inventory.Items);
            Assert.Equal(1, Count("event:/Inventory/inventory_itemselect"));
            Assert.Equal(0f, Window.alpha);
            Run("SkipDialogue", "wait 3");
            Assert.Contains("That helps. Thank you.", Line());
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.ScientistTreated));

            Run("SkipDialogue", "wait 3", "Interact", "wait 3");
            Assert.Contains("Who... who is there?", Line());
            Run("SkipDialogue", "wait 3");
            Assert.Contains("I feel much better now.", Line());
        }

        static string Line() => DialogueManager.GetInstance().Get<TextMeshProUGUI>("dialogueText").text;
    }
}

/*
 * Tests the popup manager: texts, images and buttons of general and alert popups, their callbacks
 * and closing, the layout computed for given content, stacking depth, the promotional popup
 * schedule, and the sale button timer. Popups appear as children of PopupRoot in creation order.
 * Click sends OnClick and steps one frame so a close takes effect before the next assertion.
 */
using System;
using System.Collections.Generic;
using DaldeVel.Manager;
using Promotional;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PopupTests : GameTest
    {
        static DaldeVelPopupManager M => DaldeVelPopupManager.Singleton;

        static Vector3 Pos(Transform t, string path) => t.Find(path).localPosition;

        static void Click(Transform t, string path)
        {
            t.Find(path).SendMessage("OnClick");
            EngineLoop.RunFrame();
        }

        [Fact]
        public void PopupShowsAndCloses()
        {
            Transform root = PopupRoot().transform;
            int first = 0, second = 0, destroyed = 0;
            // The first image has a count and a suffix, shown as '5 x'; the second has neither, so
            // its label is disabled. With only one button text, Button2 is hidden, and the close
            // button shows by default.
            M.ShowPopup("Tytuł", "Tekst", "OK", b => first++, images: new List<ImageInfo> { new ImageInfo("Coins", 5, "x"), new ImageInfo("Star") });
            Transform p = root.GetChild(0), images = p.Find("Images");
            Assert.Equal(("Tytuł", "Tekst", "OK", "5 x", "Coins"), (Text(p, "Title"), Text(p, "Text/Label"), Text(p, "Button1/Label"), Text(images, "Image(Clone)/Label"), images.GetChild(0).Find("Sprite").GetComponent<UISprite>().spriteName));
            Assert.Equal((false, false, true), (images.GetChild(1).Find("Label").GetComponent<UILabel>().enabled, p.Find("Button2").gameObject.activeSelf, p.Find("CloseButton").gameObject.activeSelf));
            // Closing does not call the button callback, so first stays 0.
            Click(p, "CloseButton");
            // Button2 on the alert runs its callback and the destroy callback, leaving the root
            // empty.
            Click(M.ShowAlertPopup("A", "B", "Tak", null, "Nie", b => second++, () => destroyed++).transform, "Button2");
            Assert.Equal((0, 1, 1, 0), (first, second, destroyed, root.childCount));
            M.ShowPopup("C", button1Text: "OK");
            Click(root.GetChild(0), "Button1");
            M.ShowLifePopup();
            Assert.Equal(-400f, root.GetChild(0).localPosition.z);
            Click(root.GetChild(0), "CloseButton");
            // Once the life popup closes, the manager reports no active popup.
            Assert.False(M.HasPopupActived);
            NoErrors();
        }

        [Fact]
        public void PopupLaysOutAndStacks()
        {
            Transform root = PopupRoot().transform;
            M.ShowPopup("Hello", "a\nb", "OK", null, "Cancel", null, new List<ImageInfo> { new ImageInfo("Coins"), new ImageInfo("Star") });
            Transform p = root.GetChild(0);
            // Two text lines and two images give a 632 × 605 background, and the following checks
            // pin where each part lands for this content.
            Assert.Equal(new Vector3(632, 605, 1), p.Find("Background/Base").localScale);
            Assert.Equal(new[] { 290f, 257.5f, -30f, 12.5f, -132.5f, -202.5f, 283.5f }, Array.ConvertAll("Title Text Text/Label Images Button1 Button2 Background/Graves".Split(' '), n => Pos(p, n).y));
            Assert.Equal((100f, -100f, 120f), (p.Find("Text/Base").localScale.y, Pos(p, "Images").x, p.Find("Button1/Background").localScale.x));
            Assert.Equal(new Vector3(316, 302.5f, 0), Pos(p, "CloseButton"));

            // A long title shrinks to 380 wide, the close button is capped at 350, a newer popup is in front.
            M.ShowPopup(new string('x', 76), new string('\n', 29), "OK", close: false);
            Transform q = root.GetChild(1);
            // Thirty lines raise the background to 790, the close button's y stops at 350, and
            // close: false hides it.
            Assert.Equal((10f, 790f, 350f, false), (q.Find("Title").localScale.x, q.Find("Background/Base").localScale.y, Pos(q, "CloseButton").y, q.Find("CloseButton").gameObject.activeSelf));
            // Each newer popup sits 0.15 lower in world z: −1.75, then −1.9.
            Assert.Equal(-1.75f, p.position.z, 4);
            Assert.Equal(-1.9f, q.position.z, 4);
        }

        [Theory]
        [InlineData(false, null, 0f, 282, -51.25f)]
        [InlineData(true, "Nie", -120f, 267, -43.75f)]
        public void PopupAlertLaysOut(bool longTitle, string second, float x, int height, float y)
        {
            PopupRoot();
            // Per the rows, a 76-character title halves the title height from 20 to 10. A second
            // button moves Button1 to x −120, opposite Button2 at 120, and the background height
            // and button y change with both.
            Transform p = M.ShowAlertPopup(longTitle ? new string('x', 76) : "Hello", "a\nb", "OK", null, second).transform;
            UISprite b = p.Find("Background/Base").GetComponent<UISprite>();
            Assert.Equal((500, height, longTitle ? 10 : 20, 100), (b.width, b.height, p.Find("Title").GetComponent<UILabel>().height, p.Find("Text/Base").GetComponent<UISprite>().height));
            Assert.Equal(new Vector3(x, y, 0), Pos(p, "Button1"));
            if (second != null)
                Assert.Equal(new Vector3(120, y, 0), Pos(p, "Button2"));
        }

        [Fact]
        public void PopupBlackFridayCycleGrows()
        {
            var shown = new List<int>();
            // Across thirteen root creations with promotions on, the promotional popup shows on
            // the 5th and the 12th, and the loop counter ends at 10.
            for (int i = 1; i <= 13; i++)
                if (PopupRoot(true).transform.childCount > 0)
                    shown.Add(i);
            Assert.Equal(new[] { 5, 12 }, shown);
            Assert.Equal(10, PopupControlBehaviour.PromotionalLoop);
        }

        [Fact]
        public void PopupSaleButton()
        {
            Transform root = PopupRoot().transform;
            var go = new GameObject("Sale");
            Add<UILabel>(go, "Button/Label");
            DaldeVelLoadSaveManager.Singleton.AddRPGLevel();
            var sale = go.AddComponent<PromotionalControlBehaviour>();
            Assert.False(sale.Button.activeSelf);
            // A fresh session, no purchase and no gold change: the catalogue's sale, made to end in 1 s.
            var s = DaldeVelStoreManager.Singleton.PromotionItem.Sale;
            (s.StartTime, s.Duration) = (DateTime.UtcNow.AddMinutes(-1), 1 + 1f / 60);
            // Within thirty frames the sale shows its button at normal scale and opens its popup.
            EngineLoop.RunFrames(30);
            Assert.Equal((true, Vector3.one, "Mikstura"), (sale.Button.activeSelf, sale.transform.localScale, Text(root.GetChild(0), "Title")));
            sale.SendMessage("OnPromotionalButtonClick");
            // The sale's times are wall-clock DateTime values, so real time must pass its 1 s end.
            System.Threading.Thread.Sleep(1100);
            EngineLoop.RunFrames(20);
            // Once the sale has expired, the state machine is back in its idle state and the
            // button is hidden.
            Assert.IsType<PromotionalControlBehaviourIdleState>(sale.FSM.CurrentState);
            Assert.False(sale.Button.activeSelf);
            // The same sale back, ending in 1:02:03.9, without opening its popup again.
            s.Duration = (float)(DateTime.UtcNow - s.StartTime).TotalMinutes + 3723.9f / 60;
            EngineLoop.RunFrames(2);
            Assert.Equal(("01:02:03", 2), (sale.TimeRemainLabel.text, root.childCount));
        }
    }
}

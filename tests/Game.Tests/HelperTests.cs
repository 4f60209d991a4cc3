/*
 * Checks HSBColor conversion and interpolation, a batch of small scene scripts, and the on-demand
 * lookups of RENVINIXMonoBehaviour. Scene objects come from Make, reached through the static
 * import of SceneTests. Time advances only through EngineLoop frames, so every assertion follows a
 * known number of stepped frames. In HelperScriptsDoTheirPart every object is built before the
 * first frame runs, and two later phases change inputs and step more frames.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.SceneTests;

namespace Game.Tests
{
    public class HelperTests : GameTest
    {
        /// <summary>
        /// Rounds both values to 3 decimals before comparing, which absorbs the float error of a
        /// hue round trip.
        /// </summary>
        static void Near(float expected, float actual) => Assert.Equal(expected, actual, 3);

        // The middle channel is 15 degrees into each 60-degree sector.
        [Theory]
        [InlineData(15, .8f, .5f, .4f)]
        [InlineData(75, .7f, .8f, .4f)]
        [InlineData(135, .4f, .8f, .5f)]
        [InlineData(195, .4f, .7f, .8f)]
        [InlineData(255, .5f, .4f, .8f)]
        [InlineData(315, .8f, .4f, .7f)]
        public void HelperHsbSectorsRoundTrip(float deg, float r, float g, float b)
        {
            // With saturation .5 and brightness .8, the largest channel is .8 and the smallest is
            // .8 × (1 − .5) = .4. Fifteen degrees is a quarter of a sector, so the middle channel
            // sits a quarter of the .4 span from one end: .4 + .1 = .5 when rising and .8 − .1 =
            // .7 when falling. Alpha .3 passes through.
            Color c = new HSBColor(deg / 360f, .5f, .8f, .3f).ToColor();
            // Each channel may differ by less than 1e-4.
            Assert.Equal(new[] { r, g, b, .3f }, new[] { c.r, c.g, c.b, c.a }, (x, y) => System.Math.Abs(x - y) < 1e-4);
            var back = new HSBColor(c);
            Near(deg / 360f, back.h);
            Near(.5f, back.s);
            Near(.8f, back.b);
        }

        [Fact]
        public void HelperHsbLerpWrapsHueAndKeepsHueOfGreyAndBlack()
        {
            HSBColor a = new HSBColor(350 / 360f, 1, 1), b = new HSBColor(10 / 360f, .5f, .5f);
            // Lerp takes the short way round the hue circle. From 350 to 10 degrees the span is
            // 20, so t = .75 gives 350 + 15 = 365, wrapped to 5. Saturation and brightness move
            // linearly: 1 + (.5 − 1) × .75 = .625.
            HSBColor m = HSBColor.Lerp(a, b, .75f);
            Near(5 / 360f, m.h);
            Near(.625f, m.s);
            Near(.625f, m.b);
            // In the other direction, 10 − 15 = −5 wraps to 355, so the hue stays in range both
            // ways.
            Near(355 / 360f, HSBColor.Lerp(b, a, .75f).h);
            // A black endpoint (brightness 0) contributes neither hue nor saturation: the result
            // keeps both from b instead of averaging saturation 1 and .5.
            m = HSBColor.Lerp(new HSBColor(.5f, 1, 0), b, .5f);
            Assert.Equal((b.h, b.s), (m.h, m.s));
            // A grey endpoint (saturation 0) has no hue to blend, so the coloured endpoint's hue
            // survives on whichever side grey is placed.
            HSBColor grey = new HSBColor(.5f, 0, 1);
            Assert.Equal((a.h, a.h), (HSBColor.Lerp(a, grey, .5f).h, HSBColor.Lerp(grey, a, .5f).h));
        }

        [Fact]
        public void HelperScriptsDoTheirPart()
        {
            var fade = Make<UISprite>("Fade");
            fade.gameObject.AddComponent<FadeSpriteController>().startDelay = .1f;

            var bomb = Make<BombHighlightManager>("Bomb");
            bomb.rightPositionHolder = new GameObject("Right");
            bomb.rightPositionHolder.transform.parent = bomb.transform;

            var level = Make<LevelManager>("LevelManager");
            level.PlayerTile = Make<TileObject>("Player");
            var tile = Make<TileObject>("Tile");
            // With tileColor 1 the lock sprite is hidden after the first frame; once it is set to
            // 0 later, the lock shows again.
            tile.tileColor = 1;
            var lockSprite = Make<UISprite>("Lock", tile.transform);
            lockSprite.gameObject.AddComponent<AlertViewLock>();
            var anim = Make<LockAnimationController>("LockAnim");
            // The near-zero period lets the lock animation start at once. The huge value set after
            // the first frame keeps a new cycle from starting, so the part is back at rest by the
            // last check.
            anim.animationFrequencyTime = 1e-6f;
            Transform lockPart = Make<UISprite>("Sprite", anim.transform).transform;

            var moved = Make<RepositionComponent>("Reposition");
            // The component ends at (5 − 1, 5 − 2) = (4, 3).
            moved.transform.position = new Vector3(5, 5);
            (moved.X, moved.Y) = (1, 2);
            var upper = new GameObject("Upper");
            new GameObject("Life").transform.parent = upper.transform;
            upper.AddComponent<SelectMenuUpper>();
            var removed = Make<RemoveComponent>("Remove").gameObject;
            var hand = Make<UISprite>("Hand");
            hand.gameObject.AddComponent<TutorialHand>();
            var cheats = new GameObject("Cheats");
            new GameObject("Button").transform.parent = cheats.transform;
            cheats.AddComponent<CheatsEditorBehaviour>();

            EngineLoop.RunFrame();
            anim.animationFrequencyTime = 1e9f;
            // After one frame the fade is still at alpha 0; 14 more frames bring it to about .5,
            // and 20 more bring it to 1.
            Assert.Equal(0f, fade.color.a);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.False(lockSprite.enabled);
            Assert.Equal(new Vector3(4, 3), moved.transform.position);
            Assert.Equal((-.35f, false), (upper.transform.position.x, upper.transform.Find("Life").gameObject.activeSelf));
            Assert.False(removed.activeSelf);
            Assert.Equal("Game/Tutorial/cursor", hand.spriteName);
            // Unity's equality treats a destroyed object as null, so this shows the cheats object
            // removed itself.
            Assert.True(cheats == null);

            tile.tileColor = 0;
            // Drag activation shows the bomb highlight but keeps the right-position holder hidden
            // until SetRightPosition(true).
            bomb.SetDragActive(true);
            EngineLoop.RunFrames(14);
            Near(.5f, fade.color.a);
            Assert.True(lockSprite.enabled);
            Assert.NotEqual(Quaternion.identity, lockPart.localRotation);
            Assert.Equal((true, false), (bomb.gameObject.activeSelf, bomb.rightPositionHolder.activeSelf));
            bomb.SetRightPosition(true);
            EngineLoop.RunFrames(20);
            Assert.Equal((1f, true), (fade.color.a, bomb.rightPositionHolder.activeSelf));
            Assert.Equal(Quaternion.identity, lockPart.localRotation);
            NoErrors();
        }

        [Fact]
        public void HelperRenvinixLooksUpUntilFound()
        {
            var r = Make<RENVINIXMonoBehaviour>("R");
            GameObject go = r.gameObject;
            var label = go.AddComponent<UILabel>();
            var unreadable = new Mesh { isReadable = false };
            go.AddComponent<MeshFilter>().mesh = unreadable;
            Assert.Equal((go, go.transform, label), (r.GameObjectRENVINIX, r.TransformRENVINIX, r.LabelRENVINIX));
            // While no collider exists the lookup is repeated on each read: null first, then the
            // newly added BoxCollider.
            Assert.Null(r.ColliderRENVINIX);
            Assert.Same(go.AddComponent<BoxCollider>(), r.ColliderRENVINIX);
            // An unreadable mesh is replaced: the getter returns a readable mesh, not the
            // original, and the MeshFilter now holds it.
            Mesh mesh = r.MeshRENVINIX;
            Assert.True(mesh != unreadable && mesh.isReadable && mesh == go.GetComponent<MeshFilter>().mesh);
            // Null until a Camera exists, then that camera's transform.
            Assert.Null(r.MainCameraTransformRENVINIX);
            Assert.Same(Make<Camera>("Camera").transform, r.MainCameraTransformRENVINIX);
        }
    }
}

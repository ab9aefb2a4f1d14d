/*
 * Checks how bounding boxes follow a parent under each sync type, and how alignment setters, the
 * origin and rotation set a box's position and bounds.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;
using Xunit;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWords.Tests.Engine
{
    public class BoundingBoxTests
    {
        [Fact]
        public void ChildrenFollowTheirParentForEverySyncType()
        {
            var parent = new BoundingBox(10, 10, 100, 50);
            var follower = new BoundingBox(30, 40, 5, 5);
            var sized = new BoundingBox(0, 0, 1, 1);
            var top = new BoundingBox(20, 20, 5, 5);
            var transformed = new BoundingBox(10, 10, 1, 1);
            follower.SetParent(parent, ParentSyncType.PositionOnly);
            sized.SetParent(parent, ParentSyncType.Position, ParentSyncType.SizeOnly);
            top.SetParent(parent, ParentSyncType.Top);
            transformed.SetParent(parent, default(ParentSyncType), ParentSyncType.Transform);
            Assert.Equal(new Vector2(30, 40), follower.TopLeft);
            Assert.Equal(new Vector2(100, 50), sized.Size);

            parent.TopLeft = new Vector2(60, 110);
            parent.Size = new Vector2(40, 30);
            parent.RotationDegrees = 30;

            // The parent moved by (50, 100), from (10, 10) to (60, 110). So the follower goes from
            // (30, 40) to (80, 140) and the Top-synced box goes from (20, 20) to (70, 120). Sizes
            // follow only where a size sync was given.
            Assert.Equal(new Vector2(80, 140), follower.TopLeft);
            Assert.Equal(new Vector2(5, 5), follower.Size);
            Assert.Equal(new Vector2(70, 120), top.TopLeft);
            Assert.Equal(new Vector2(40, 30), sized.Size);
            Assert.Equal(new Vector2(40, 30), transformed.Size);
            Assert.Equal(30, transformed.RotationDegrees, 3);
            Assert.Equal(0, follower.RotationDegrees, 3);

            // Letting go keeps the box where it is on screen.
            follower.SetParentToNull();
            parent.TopLeft = Vector2.Zero;
            Assert.Equal(new Vector2(80, 140), follower.TopLeft);
        }

        [Fact]
        public void AlignmentSettersPlaceTheBoxAndRaiseOneSizeChange()
        {
            var box = new BoundingBox(0, 0, 40, 20);
            var sizeChanges = 0;
            box.SizeChanged += (s, e) => sizeChanges++;

            box.Size = new Vector2(60, 30);
            Assert.Equal(1, sizeChanges);

            // With a size of 60 by 30, centring at (100, 100) gives a top-left of (70, 85), and a
            // bottom-right of (200, 300) gives (140, 270). A normalized origin of (0.5, 1) then
            // lands at (140 + 30, 270 + 30).
            box.Center = new Vector2(100, 100);
            Assert.Equal(new Vector2(70, 85), box.TopLeft);
            box.BottomRight = new Vector2(200, 300);
            Assert.Equal(new Vector2(140, 270), box.TopLeft);
            box.OriginNormalized = new Vector2(0.5f, 1);
            Assert.Equal(new Vector2(170, 300), box.Origin);
            Assert.True(box.PointIsWithin(new Int2(150, 280)));
            Assert.False(box.PointIsWithin(new Vector2(139, 280)));

            // A turned box's bounds follow its pivot.
            var turned = new BoundingBox(0, 0, 10, 20) { RotationDegrees = 90 };
            // A 10 by 20 box turned 90 degrees about its top-left reaches 20 to the left. Turned
            // about its centre (5, 10), its 20 by 10 bounds start at x -5 and y 5.
            Assert.Equal(-20, turned.EncompassingRect.Left, 3);
            turned.OriginNormalized = new Vector2(0.5f);
            Assert.Equal(-5, turned.EncompassingRect.Left, 3);
            Assert.Equal(5, turned.EncompassingRect.Top, 3);

            // A box cannot take itself as its parent, and SetParent with no sync type throws as
            // well.
            Assert.Throws<Exception>(() => box.SetParent(box, ParentSyncType.Position));
            Assert.Throws<Exception>(() => box.SetParent(new BoundingBox()));
        }
    }
}

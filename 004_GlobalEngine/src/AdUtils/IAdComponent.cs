/*
 * AdControl drives one of these: it places it, enables and disables it, and passes on input,
 * update and draw. It plays a sound on Clicked.
 */
using System;
using GlobalEngine.Base;
using Microsoft.Xna.Framework;

namespace GlobalEngine.AdUtils
{
    /// <summary>
    /// One ad that an AdControl shows.
    /// </summary>
    public interface IAdComponent
    {
        Int2 Size { get; set; }

        event EventHandler AdRecieved;
        event EventHandler AdFailed;
        event EventHandler Clicked;

        void Update(TimeSpan elapsedGameTime);
        void Draw(Color tint);
        void Enable();
        void Disable();
        void SetTopLeftPos(Int2 topLeft);
        void HandleInput();
        void SetMaxSize(float width, float height);
    }
}

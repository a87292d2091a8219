/*
 * Declares Spine's shared enums and interfaces: blend, mix, path-constraint and transform
 * settings, the update and constraint contracts, and the texture-loading contract for atlas pages.
 */
using System;

namespace Spine
{
    public enum BlendMode
    {
        Normal = 0,
        Additive,
        Multiply,
        Screen,
    }

    public interface IUpdatable
    {
        void Update();
    }

    /// <summary>
    /// Adds an Order value on top of the inherited Update call.
    /// </summary>
    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public enum MixDirection
    {
        In = 0,
        Out,
    }

    public enum MixPose
    {
        Setup = 0,
        Current,
        CurrentLayered,
    }

    public enum PositionMode
    {
        Fixed = 0,
        Percent,
    }

    public enum RotateMode
    {
        Tangent = 0,
        Chain,
        ChainScale,
    }

    public enum SpacingMode
    {
        Length = 0,
        Fixed,
        Percent,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge,
        Repeat,
    }

    /// <summary>
    /// Flag values combine bitwise: OnlyTranslation (7) is 1|2|4 and NoScaleOrReflection (6) is
    /// 2|4, so bit 4 has no member of its own.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}

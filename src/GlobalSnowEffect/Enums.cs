/*
 * Option enums and one delegate for configuring the snow effect. They cover border blending, decal
 * texture size, the deferred camera event, ground checking, coverage update timing, quality and
 * mask brushing.
 */
namespace GlobalSnowEffect
{
    public enum BORDERS_EFFECT
    {
        None,
        Smooth
    }

    public enum DECAL_TEXTURE_RESOLUTION
    {
        /// <summary>
        /// Each value equals the number in its name, so casting to int yields that number directly.
        /// </summary>
        _512 = 512,
        _1024 = 1024,
        _2048 = 2048,
        _4096 = 4096,
        _8192 = 8192
    }

    public enum DEFERRED_CAMERA_EVENT
    {
        BeforeReflections,
        BeforeLighting
    }

    public enum GROUND_CHECK
    {
        None,
        CharacterController,
        RayCast
    }

    public delegate void OnUpdatePropertiesEvent();

    public enum SNOW_COVERAGE_UPDATE_METHOD
    {
        EveryFrame,
        Discrete,
        Manual,
        Disabled
    }

    public enum SNOW_QUALITY
    {
        FlatShading = 10,
        NormalMapping = 20,
        ReliefMapping = 30
    }

    public enum MASK_TEXTURE_BRUSH_MODE
    {
        AddSnow,
        RemoveSnow
    }
}

/*
 * Declares a yes/no response callback, the panel kinds, and nine thumbnail anchor positions.
 */
using UnityEngine;

namespace TeltaNix.DiffuseX
{
    /// <summary>
    /// DiffuseX响应接口
    /// </summary>
    public interface DiffuseResponse
    {
        void OnDiffuseResponse(ResponseCode code);
    }

    //DiffuseX响应类型
    public enum ResponseCode
    {
        YES,
        NO
    }

    public enum PanelType
    {
        AboutUs,
        Like,
        Rate,
        Advise,
        Interstitial,
        CopySucceed,
        GetNew
    }

    public enum ThumbPosition
    {
        /// <summary>
        /// Numbered 100 to 108 row by row, top to bottom and left to right, so each anchor has its
        /// own consecutive value.
        /// </summary>
        TOP_LEFT = 100,
        TOP_CENTER = 101,
        TOP_RIGHT = 102,
        CENTER_LEFT = 103,
        CENTER = 104,
        CENTER_RIGHT = 105,
        BOTTOM_LEFT = 106,
        BOTTOM_CENTER = 107,
        BOTTOM_RIGHT = 108,
    }
}

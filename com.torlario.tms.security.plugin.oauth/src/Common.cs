/*
 * Declares two generic delegate shapes, one taking a single value and one taking two arguments by
 * reference, and an enum of response formats.
 */
using System.Xml;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using log4net;
using com.torlario.tms.common;
using com.torlario.tms.common.exceptions;
using com.torlario.tms.common.util.json;
using System.Windows.Forms;
using Microsoft.Win32;

namespace com.torlario.tms.security.plugin.oauth
{
    internal delegate T2 GenericDelegate<T1, T2>(T1 param);
    /// <summary>
    /// Both parameters are ref, so the callee can replace the caller's values.
    /// </summary>
    internal delegate T3 GenericDelegate<T1, T2, T3>(ref T1 param1, ref T2 param2);
    /// <summary>
    /// Return Types.
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// Json.
        /// </summary>
        Json,

        /// <summary>
        /// Xml.
        /// </summary>
        Xml,

        /// <summary>
        /// Text.
        /// </summary>
        Text
    }
}

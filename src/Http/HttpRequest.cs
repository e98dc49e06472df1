using UnityEngine;

namespace TeltaNix.Http
{
    public enum WWWRequestContentType
    {
        Text,
        Image,
    }

    /// <summary>
    /// The request a response belongs to; the type only, as nothing sends one.
    /// </summary>
    public class WWWRequest
    {
    }

    public interface IWWWResponse
    {
        /// <summary>
        /// The raw WWW is passed along with its request so one handler can serve several requests.
        /// </summary>
        void OnWWWResponse(WWWRequest request, WWW www);
    }
}

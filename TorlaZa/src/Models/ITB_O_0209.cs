/*
 * Request that marks a batch of personal push messages as read by their ids, and an answer with no
 * members of its own.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// 個人推播訊息設為已讀
    /// </summary>
    public class ITB_O_0209 : ITB_O_0000
    {
        public List<string> ids { get; set; } = new List<string>();
    }

    public class ITB_O_0209R : ITB_O_0000R
    {
    }
}

/*
 * Decides whether a parsed JSON reply reports failure by reading its Response field.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace MediaAssistant.DAL.Helper
{
    public class MediaHelper
    {
        public static bool HasError(JObject jsonObject)
        {
            string response = (string)jsonObject.SelectToken("Response");
            // Case-sensitive substring match: "Error" or "False" anywhere counts as failure; a
            // missing Response makes this throw.
            return response.Contains("Error") || response.Contains("False");
        }
    }
}

/*
 * Loads a string-to-string map through Helpers.readCMDXML on the first GetValue call, then returns
 * that cached dictionary on every later call.
 */
using System.Collections.Generic;

namespace torsaFen.CytaTia
{
    public class CmdParamName
    {
        private static Dictionary<string, string> cmdParamNames;

        public static Dictionary<string, string> GetValue()
        {
            if (cmdParamNames == null)
                cmdParamNames = Helpers.readCMDXML();

            return cmdParamNames;
        }

    }
}

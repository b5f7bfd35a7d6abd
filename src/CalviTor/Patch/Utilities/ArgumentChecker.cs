/*
 * Checks a command-line option of the form parameter=value against an expected value.
 */
namespace CalviTor.Patch.Utilities
{
    using System;

    public static class ArgumentChecker
    {
        public static bool IsLaunchedWithCorrectParameter(String parameter, String expectedValue)
        {
            var args = Environment.GetCommandLineArgs();
            foreach (var arg in args)
            {
                // The first argument that begins with parameter decides the result, later ones are
                // ignored, and no match gives false. For the argument "-mode=full" with parameter
                // "-mode", the value compared is "full".
                if (arg.StartsWith(parameter))
                {
                    return arg.Replace(parameter + "=", "") == expectedValue;
                }
            }

            return false;
        }
    }
}

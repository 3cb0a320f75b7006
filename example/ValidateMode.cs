namespace Example { public static class ValidateMode { public static int Run(string kind, string text, System.IO.TextWriter output) => 2; } }

// Lets the test project reach the internal classes of 002.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enterprise.Tests")]

// Lets the test project reach the internal classes (SaveDataSqlLite).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enterprise.Tests")]

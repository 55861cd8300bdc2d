/*
 * Nested classes of constants that describe the build's source-control state and its version
 * number, split into separate string parts.
 */
using System.Runtime.CompilerServices;

class ThisAssembly
{
    public class Git
    {
        /// <summary>
        /// The same dirty flag, held once as a bool and once as text.
        /// </summary>
        public const bool IsDirty = false;
        public const string IsDirtyString = "false";

        public const string RepositoryUrl = "https://repo.example/FenraNix/FenraNix.WinSchedulers.git";

        public const string Branch = "master";
        public const string Commit = "609e5c4";
        public const string Sha = "609e5c418f5d83b0171c803b7b10a1bbc6835985";
        public const string CommitDate = "2023-08-27T01:45:20+02:00";
        public const string Commits = "0";

        public const string Tag = "1.3.8";
        public const string BaseTag = "1.3.8";

        /// <summary>
        /// The version parts are strings rather than numbers; together they give 1.3.8, which
        /// matches both Tag and BaseTag.
        /// </summary>
        public class BaseVersion
        {
            public const string Major = "1";
            public const string Minor = "3";
            public const string Patch = "8";
        }

        public class SemVer
        {
            public const string Major = "1";
            public const string Minor = "3";
            public const string Patch = "8";
            /// <summary>
            /// Label and DashLabel are both empty.
            /// </summary>
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "Tag";
        }

        /* Target framework: .NET 6.0 */
    }
}

namespace ValreDex.Configurations
{
    public static class Config
    {
        /// <summary>
        /// Specifies the maximum permissible length of a directory path.
        /// </summary>
        /// <remarks>This constant is typically used to validate directory paths or to ensure compatibility
        /// with systems that impose limits on path lengths. Attempting to use paths exceeding this limit may result in
        /// errors or unexpected behavior depending on the operating system or file system.</remarks>
        public static int MaxDirectoryPathLength = 200;
    }
}

using System;

/// <summary>
/// Carries the path of a license file that is about to be used, and lets handlers reject it.
/// </summary>
internal class FileCheckEventArgs : EventArgs
{
    /// <summary>
    /// Set once by the constructor; handlers can only veto the file, not redirect it.
    /// </summary>
    private string path;
    private bool cancel;

    /// <summary>
    /// Gets or sets whether the file should be skipped.
    /// </summary>
    public bool Cancel
    {
        get
        {
            return cancel;
        }
        set
        {
            this.cancel = value;
        }
    }

    /// <summary>
    /// Gets the path of the file being checked.
    /// </summary>
    public string Path
    {
        get
        {
            return path;
        }
    }

    public FileCheckEventArgs(string path)
    {
        // A null path is refused here so handlers can always rely on Path being set.
        if (path == null)
            throw new ArgumentNullException(nameof(path));

        this.path = path;
    }
}

namespace evdaro.Communication.MainBackup;

/// <summary>
/// None means the role is neither main nor backup.
/// </summary>
public enum MainBackupStates
{
    None,
    Main,
    Backup
}

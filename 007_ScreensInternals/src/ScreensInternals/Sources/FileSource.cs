/*
 * Watches one file and turns its contents into a published source result. Start points a
 * FileSystemWatcher at the file's directory, filtered to its name, and runs one fetch at once;
 * after that each Changed or Created event triggers another fetch. Each fetch reads the whole
 * file, parses it with ParseJson or ParseXml according to Format, stamps time and duration,
 * replaces Result, raises change notifications for Result and ResultBase and hands the source to
 * the RenderManager for its globals. Fetches are not serialized, so when events overlap the one
 * that finishes last sets Result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using evdaro.Extensions;
using ScreensServer.Presentation;

namespace ScreensInternals.Sources;

public class FileSource : SourceBase
{
    private FileSourceResponse _result;
    private readonly FileSourceSettings _settings;
    private FileSystemWatcher _watcher;
    private readonly RenderManager _renderManager;

    public override SourceBaseSettings BaseSettings => Settings;
    public override SourceBaseData ResultBase => Result;

    public FileSource(FileSourceSettings settings, RenderManager renderManager)
    {
        _settings = settings;
        _renderManager = renderManager;
    }

    public override void Start()
    {
        var filename = GetFilename();
        // With no filename nothing is watched and no fetch runs, so Result stays null.
        if (string.IsNullOrEmpty(filename))
            return;

        try
        {
            _watcher = new FileSystemWatcher
            {
                Path = Path.GetDirectoryName(filename),
                Filter = Path.GetFileName(filename),
                EnableRaisingEvents = true,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.CreationTime,
            };
            _watcher.Changed += WatcherOnChanged;
            _watcher.Error += WatcherOnError;
            _watcher.Created += async (_, _) => await FetchDataAsync();

            // The first fetch is not awaited; the watcher only reports later changes, so without
            // it Result would stay empty until the file is touched.
            _ = FetchDataAsync();
        }
        catch (Exception ex)
        {
            // Setup errors are logged rather than thrown, leaving the source with no watcher and
            // no result.
            _renderManager.Log.Log(ex, "Unable to start file watcher: " + filename);
        }
    }

    private void WatcherOnError(object sender, ErrorEventArgs e)
    {
    }

    public override void Stop()
    {
        if (_watcher != null)
        {
            _watcher.Changed -= WatcherOnChanged;
            _watcher.Dispose();
        }
    }
    
    private async Task FetchDataAsync()
    {
        var stopwatch = Stopwatch.StartNew();
        var now = DateTime.Now;
        
        var result = new FileSourceResponse
        {
            UpdatedAt = now,
            IsSuccess = true
        };

        var filename = GetFilename();
        string fileData = null;
        try
        {
            fileData = await File.ReadAllTextAsync(filename);
        }
        catch (Exception ex)
        {
            result.SetError(ex, $"Error reading file {filename}: {ex.Message}");
        }

        // If the read failed, fileData is still null, so the empty-file branch below also records
        // an error.
        result.FileContent = fileData;
        if (!fileData.IsNullOrEmpty())
        {
            try
            {
                switch (_settings.Format)
                {
                    case FileSourceSettings.Formats.Json:
                        ParseJson(result, fileData);
                        break;
                    case FileSourceSettings.Formats.Xml:
                        ParseXml(result, fileData);
                        break;
                }

                // Counts string characters, not bytes: a 120-character file gives "120 bytes
                // parsed".
                result.ValueText = $"{fileData.Length} bytes parsed";
            }
            catch (Exception ex)
            {
                result.SetError(ex, $"Error parsing file content: {ex.Message}");
            }
        }
        else
        {
            result.SetError(null, $"Error parsing file content: File is empty.");
        }

        result.Duration = stopwatch.Elapsed;
        Result = result;
        OnPropertyChanged(nameof(Result));
        OnPropertyChanged(nameof(ResultBase));
        _renderManager.SaveSourceResultInGlobals(this);
    }

    public string GetFilename()
    {
        // Strips every double quote, so a path pasted with surrounding quotes still resolves; a
        // null setting becomes an empty string.
        return _settings.Filename?.Replace("\"", "") ?? "";
    }

    private async void WatcherOnChanged(object sender, FileSystemEventArgs e)
    {
        await FetchDataAsync();
    }

    public FileSourceResponse Result
    {
        get => _result;
        set => _result = value;
    }

    public FileSourceSettings Settings => _settings;

    public void Dispose()
    {
    }
}

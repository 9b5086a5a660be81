/*
 * End-to-end check of the SQL admin window, opened from the main window's button. It filters the
 * table list, runs a SELECT into the result grid, and runs an UPDATE and a bad statement whose
 * results go to the status text. It also loads a table's schema and a top-100 query, then writes a
 * backup next to the program's database. Settings are saved before the window opens, so
 * app_settings holds the Language row that the queries read.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App.ViewModels;
using WelneLia.App.Views;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.SqlAdmin;
using Xunit;

namespace WelneLia.Tests;

public class SqlAdminWindowTests
{
    [AvaloniaFact]
    public void The_sql_admin_window_queries_filters_and_backs_up_the_programs_database()
    {
        using var host = new AppHost();
        host.Get<WelneLia.Core.Configuration.SettingsStore>().Save();
        var main = AppTests.OpenMainWindow(host);
        main.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, Loc.Get("Main.Button.SqlAdmin")))
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        var window = Assert.IsType<SqlAdminWindow>(Assert.Single(main.OwnedWindows));
        var admin = (SqlAdminViewModel)window.DataContext!;

        Assert.Contains("app_settings", admin.FilteredTables);
        Assert.Contains("sensor_readings", admin.FilteredTables);
        // The filter ignores case: "SENS" keeps sensor_readings and drops app_settings.
        admin.TableFilterText = "SENS";
        Assert.Equal(["sensor_readings"], admin.FilteredTables);
        admin.TableFilterText = string.Empty;

        admin.QueryText = "SELECT key, value FROM app_settings WHERE key = 'Language'";
        admin.ExecuteQueryCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();
        // Layout runs so the grid builds its columns and cells before the visual tree is searched.
        window.UpdateLayout();
        var grid = window.GetVisualDescendants().OfType<DataGrid>().First(g => g.Name == "ResultDataGrid");
        Assert.Equal(["key", "value"], grid.Columns.Select(c => c.Header));
        Assert.Equal("de", admin.ResultRows.Single()[1]);
        Assert.Contains(grid.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "de");

        // "SET value = value" changes nothing but still counts one affected row, and it leaves no
        // result rows.
        admin.QueryText = "UPDATE app_settings SET value = value WHERE key = 'Language'";
        admin.ExecuteQueryCommand.Execute(null);
        Assert.StartsWith(Loc.Format("SqlAdmin.Result.RowsAffected", 1), admin.QueryStatusText);
        Assert.False(admin.HasResultRows);

        admin.QueryText = "SELEC 1";
        admin.ExecuteQueryCommand.Execute(null);
        Assert.Contains("syntax error", admin.QueryStatusText);

        admin.SelectedTable = "app_settings";
        Assert.Contains(admin.SchemaColumns, c => c is { Name: "key", IsPrimaryKey: true });
        admin.SelectTopCommand.Execute(null);
        // SelectTop quotes the table name, limits the query to 100 rows and runs it, so rows show
        // up without a separate execute.
        Assert.Equal("SELECT * FROM \"app_settings\" LIMIT 100", admin.QueryText);
        Assert.True(admin.HasResultRows);

        admin.BackupCommand.Execute(null);
        // Backups go into a "backups" folder next to the database file. Exactly one .db file must
        // be there, and the footer must name its path.
        var backups = Path.Combine(Path.GetDirectoryName(host.Get<DatabaseService>().DatabasePath)!, "backups");
        var backup = Assert.Single(Directory.GetFiles(backups, "*.db"));
        Assert.Contains(backup, admin.FooterStatusText);
        Assert.Contains("app_settings", SqlAdminExecutor.ListTables($"Data Source={backup}"));
    }
}

/*
 * Collects file paths through the standard open and save dialogs and passes them to a
 * MainViewModel, which is also the data context for the window's bindings. Every file action goes
 * through Run, so an exception from opening, saving, importing or exporting becomes an error box
 * instead of escaping the click handler. The FIT import also shows the row errors the view model
 * kept, but only after an import that did not throw.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using SafeFMEA.ViewModels;

namespace SafeFMEA;

/// <summary>
/// Interaction logic for MainWindow.xaml: asks for file names and hands them to the view model.
/// </summary>
public partial class MainWindow : Window
{
    private const string ProjectFilter = "SafeFMEA project (*.sfmea)|*.sfmea|All files (*.*)|*.*";

    private readonly MainViewModel _viewModel = new MainViewModel();

    public MainWindow()
    {
        InitializeComponent();
        Title = $"SafeFMEA {App.Version}";
        DataContext = _viewModel;

        // A project file named on the command line is opened at start.
        if (!string.IsNullOrEmpty(App.Arg))
        {
            // If the file named on the command line cannot be opened, Run reports it and the
            // window still starts on the AppLogic that the view model constructor created.
            Run(() => _viewModel.OpenProject(App.Arg));
        }
    }

    private void Open_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFileDialog { Filter = ProjectFilter };
        if (dialog.ShowDialog(this) == true)
        {
            Run(() => _viewModel.OpenProject(dialog.FileName));
        }
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        // The dialog is seeded with the path of the project last opened or saved.
        var dialog = new SaveFileDialog { Filter = ProjectFilter, FileName = _viewModel.ProjectPath };
        if (dialog.ShowDialog(this) == true)
        {
            Run(() => _viewModel.SaveProject(dialog.FileName));
        }
    }

    private void ImportFitData_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFileDialog { Filter = "FIT data (*.csv)|*.csv|All files (*.*)|*.*" };
        // The && chain stops early, so the warning appears only when the dialog was confirmed, the
        // import did not throw and at least one row failed.
        if (dialog.ShowDialog(this) == true && Run(() => _viewModel.ImportFitData(dialog.FileName)) && _viewModel.FitDataErrors.Count > 0)
        {
            MessageBox.Show(this, string.Join(Environment.NewLine, _viewModel.FitDataErrors), "FIT data", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void ExportPdf_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf" };
        if (dialog.ShowDialog(this) == true)
        {
            Run(() => _viewModel.ExportPdf(dialog.FileName));
        }
    }

    /// <summary>
    /// Runs a file action and shows its failure; false when it failed.
    /// </summary>
    private bool Run(Action action)
    {
        // A failed action is reported to the user, not rethrown, so the caller only learns of the
        // failure from the false result.
        try
        {
            action();
            return true;
        }
        catch (Exception x)
        {
            MessageBox.Show(this, x.Message, "SafeFMEA", MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }
    }
}

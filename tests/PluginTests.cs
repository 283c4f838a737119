using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GisAra.Data;
using Netcad.Interop;
using Netcad.Interop.NcApi;
using Netcad.Modules;
using Netcad.Modules.Dock;
using Xunit;

/// <summary>
/// Each test loads the plug-in into a new host stand-in, as Host.exe does, on a copy of the sample data.
/// </summary>
public class PluginTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file, which the File.Copy below overwrites.
    /// </summary>
    private readonly string data = Path.GetTempFileName();
    private readonly StringWriter output = new StringWriter();
    private readonly TNetcad netcad = new TNetcad();
    private readonly MainModule module;

    public PluginTests()
    {
        // The second path is absolute, so Path.Combine in InitializeDataHelper returns it and
        // ignores the plug-in folder.
        File.Copy(Path.Combine(Path.GetDirectoryName(typeof(MainModule).Assembly.Location), "GisAraData.xml"), data, true);
        // DataConfiguration.Instance is one object for the whole process, so every test sets all
        // three settings again; a test that turns one off changes nothing for the next.
        DataConfiguration.Instance.DataFile = data;
        DataConfiguration.Instance.CatchNetcadEvent = true;
        DataConfiguration.Instance.IsChangeEditorsAccordingToProjection = true;
        // Set before Load, so even the module info line Load prints goes to the captured output.
        Console.SetOut(output);
        // GisAraCommandExecuter runs text on NetcadApplication.Current.Netcad, so this host must
        // be current before a command button is clicked.
        NetcadApplication.Current.Netcad = netcad;
        module = (MainModule)netcad.Load(typeof(MainModule).Assembly);
    }

    public void Dispose()
    {
        netcad.Close();
        File.Delete(data);
    }

    private string Run(string line)
    {
        // For a command that runs another line, the result holds both outputs, such as "Unknown
        // command: REDRAW" followed by "Run".
        output.GetStringBuilder().Clear();
        netcad.RunCommand(line);
        return output.ToString().Trim();
    }

    private void AddParcel(int ada)
    {
        // The new row goes in before the closing root tag; grids see it only after something
        // reloads the file.
        File.WriteAllText(data, File.ReadAllText(data).Replace("</GisAraData>", "<PARSEL><ADA>" + ada + "</ADA><PARSELNO>1</PARSELNO><X>1</X><Y>2</Y></PARSEL></GisAraData>"));
    }

    private static IEnumerable<Control> All(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
    }

    private int Shown(string table)
    {
        // The editor's grid sets AllowUserToAddRows to false, so Rows.Count is exactly the
        // matching rows.
        return All(module.BaseContainer).OfType<TabPage>().Single(t => t.Text == table).Controls.OfType<DataGridView>().Single().Rows.Count;
    }

    [Fact]
    public void OnlyThePanelsOwnDockEventAfterStartInitialisesIt()
    {
        netcad.RaiseEvent(NetcadEventType.WindowDockForm, DockForm.DOCK_NAME);
        Assert.False(module.BaseContainer.IsInitialized);
        netcad.RaiseEvent(NetcadEventType.StartNetcad, null);
        netcad.RaiseEvent(NetcadEventType.WindowDockForm, "Layers");
        Assert.False(module.BaseContainer.IsInitialized);

        netcad.Start();
        Assert.True(module.BaseContainer.IsInitialized);
        // The container sits in the dock form's window, which Start puts in a right-docked side
        // panel of the main window.
        Assert.Same(netcad.MainWindow, module.BaseContainer.TopLevelControl);
        Assert.Equal(DockStyle.Right, module.BaseContainer.Parent.Parent.Dock);
    }

    [Fact]
    public void GisAraCommandRunsTheConfiguredTextOnTheHostCommandLine()
    {
        netcad.Start();
        Assert.Equal("Unknown command: REDRAW" + Environment.NewLine + "Run", Run("GISARA COMMAND 2"));
        foreach (string line in new[] { "GISARA COMMAND 9", "GISARA COMMAND x", "GISARA COMMAND" })
        {
            Assert.Equal("RunFail", Run(line));
        }
    }

    [Fact]
    public void DocumentEventsReloadTheDataFileOnlyWhenConfigured()
    {
        netcad.Start();
        AddParcel(103);
        Run("EVENT DocumentOpened");
        Assert.Equal("Run", Run("GISARA FIND PARSEL ADA = 103"));

        // Once it is off, DocumentOpened no longer reloads the data, so parcel 104 stays unfound.
        DataConfiguration.Instance.CatchNetcadEvent = false;
        AddParcel(104);
        Run("EVENT DocumentOpened");
        Assert.Equal("RunFail", Run("GISARA FIND PARSEL ADA = 104"));
    }

    [Fact]
    public void ProjectionChangeRefreshesResultsOnlyForAnotherCoordinateSystem()
    {
        netcad.Start();
        Run("GISARA FIND PARSEL ADA > 101");
        AddParcel(103);
        Run("EVENT DocumentOpened");
        // The grid still shows the view from before the reload: one row.
        Assert.Equal(1, Shown("PARSEL"));
        // The first projection differs from the empty one at start, so the editors search again on
        // the reloaded data: two rows.
        Run("PROJECTION ED50 35");
        Assert.Equal(2, Shown("PARSEL"));

        AddParcel(104);
        Run("EVENT DocumentOpened");
        // The same datum and zone as before, so nothing refreshes and parcel 104 stays hidden.
        Run("PROJECTION ED50 35");
        Assert.Equal(2, Shown("PARSEL"));
        DataConfiguration.Instance.IsChangeEditorsAccordingToProjection = false;
        Run("PROJECTION ITRF96 36");
        Assert.Equal(2, Shown("PARSEL"));
    }

    [Fact]
    public void GisAraFindShowsTheMatchingRows()
    {
        netcad.Start();
        // Command names are matched ignoring case.
        Assert.Equal("Run", Run("gisara find PARSEL ADA = 101"));
        Assert.Equal(2, Shown("PARSEL"));
        foreach (string line in new[] { "GISARA FIND PARSEL ADA = 999", "GISARA FIND BINA ADA = 101", "GISARA FIND" })
        {
            Assert.Equal("RunFail", Run(line));
        }
    }

    [Fact]
    public void CommandButtonRunsTheCommandWithTheSelectedRowsValues()
    {
        netcad.Start();
        Run("GISARA FIND PARSEL ADA = 101");
        DataGridView grid = All(module.BaseContainer).OfType<DataGridView>().First();
        // Selects the second of the two rows that match ADA = 101.
        grid.CurrentCell = grid.Rows[1].Cells[0];
        output.GetStringBuilder().Clear();
        All(module.BaseContainer).OfType<Button>().First(b => b.Text == "Zoom").PerformClick();
        Assert.Equal("Unknown command: ZOOM 4520.00,3215.40", output.ToString().Trim());
    }

    [Fact]
    public void RenewButtonReplacesTheContainerFromTheDataFileAndActivatesThePanel()
    {
        netcad.Start();
        Control old = module.BaseContainer;
        AddParcel(103);
        output.GetStringBuilder().Clear();
        All(old).OfType<Button>().First(b => b.Text == "Renew").PerformClick();
        Assert.True(old.IsDisposed);
        Assert.True(module.BaseContainer.IsInitialized);
        Assert.Same(netcad.MainWindow, module.BaseContainer.TopLevelControl);
        // Only the activation line is printed between the click and this check.
        Assert.Equal("Panel activated: GisAra", output.ToString().Trim());
        Assert.Equal("Run", Run("GISARA FIND PARSEL ADA = 103"));
    }
}

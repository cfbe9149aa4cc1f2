/*
 * Shapes and feeds the main window's device grid for each form type, handles the grid's row,
 * detail and grouping events, and handles the window's Loaded and Closed events. FillTerminals
 * trims and configures the rgvTerminals columns for the current FormType and only then binds
 * ViewModel.DevicesInformation. The row handlers then add tooltips, set whether a row can expand,
 * and bind each device's Nodes into its child grid. Loaded restores the docking layout and both
 * grids' saved settings from files chosen by form type, and Closed writes those same files back,
 * so both sides must build the file names the same way. Status text and work-mode changes are sent
 * to the same set of panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using ScoutConfig.ConnectClasses;
using ScoutConfig.Content;
using ScoutConfig.ControlsExtensions;
using ScoutConfig.ControlsExtensions.Controls;
using ScoutConfig.ControlsExtensions.Controls.Helpers;
using ScoutConfig.Controls;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Worker;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.GridView.CalendarDropDown;
using ScoutConfig.ControlsExtensions.Context;
using ScoutConfig.ControlsExtensions;
using GMap.NET;
using ScoutConfig.Terminal;
using Scout.MT600;
using ScoutConfig.ControlsExtensions.Converters;
using System.Windows.Threading;
using System.Threading;
using ScoutConfig.ServerCode;
using Telerik.Windows.Data;
using ScoutConfig.Preferences;
using Microsoft.Win32;
using ScoutConfig.ControlsExtensions.Controls;
using Scout.Common;
using ScoutConfig.Actions;
using ScoutConfig.ControlsExtensions.Controls.VirtualDevice;
using System.ComponentModel;
using System.Data;
using ScoutConfig.Report;
using System.Diagnostics;
using ScoutConfig.ControlsExtensions.Controls.ScoutConfigWiki;
using ScoutConfig.ControlsExtensions.Views;
using ScoutConfig.ControlsExtensions.Context;
using Telerik.Charting;
using ScoutConfig.Helpers;
using Telerik.Windows.Data;
using ScoutConfig.ControlsExtensions.Controls.PropertyGridRadControl;
using ScoutConfig.Components.Records.Values;
using ScoutConfig.SharedClasses;


namespace ScoutConfig.Windows
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Configures rgvTerminals for the current FormType and then binds it to
        /// ViewModel.DevicesInformation. Local and VirtualDevices keep a fixed list of columns by
        /// UniqueName, Server keeps only Name, and any other form type, such as Emulator, keeps
        /// every column. Columns with a null UniqueName are never removed. Any exception inside the
        /// try is logged through ErrorLogClass.OnGetError and not rethrown.
        /// </summary>
        void FillTerminals()
        {
            // Runs outside the try, so a failure here is not logged by this method and propagates
            // to the caller.
            PrepareTerminalsGrid();
            try
            {
                // Rows can be selected only in Server mode, and the grid is read-only in every
                // mode.
                rgvTerminals.CanUserSelect = FormType == MainWindowFormType.Server;
                rgvTerminals.IsReadOnly = true;
                // Local uses LocalHierarchyTemplate for child rows and every other form type uses
                // TreeHierarchyTemplate. FindResource throws if the key is not found, which lands
                // in the catch below.
                if(FormType==MainWindowFormType.Local)

                     rgvTerminals.HierarchyChildTemplate = rgvTerminals.FindResource("LocalHierarchyTemplate") as DataTemplate;
                else rgvTerminals.HierarchyChildTemplate = rgvTerminals.FindResource("TreeHierarchyTemplate") as DataTemplate;

                if (FormType == MainWindowFormType.Local)
                {
                    rgvTerminals.Columns["DeviceType"].IsVisible = true;
                    rgvTerminals.Columns["DeviceType"].Header = ScoutConfig.Properties.Resources.MainWindow_NetCaption;
                    // Columns are collected first and removed after the loop, because removing
                    // from rgvTerminals.Columns while enumerating it would invalidate the
                    // enumerator.
                    var removeCols = new List<Telerik.Windows.Controls.GridViewColumn>();
                    foreach (Telerik.Windows.Controls.GridViewColumn col in rgvTerminals.Columns)
                    {
                        var uniquename = col.UniqueName;
                        if (uniquename == null) continue;

                        switch (uniquename)
                        {
                            // оставляем то, что не надо удалять
                            case "CollectorInfo":
                            case "DeviceState":
                            case "IP":
                            case "NetAddress":
                            case "CheckBox":
                            case "Identificator":
                            case "LastTXTime":
                            case "LastErrorStringDate":
                            case "Name":
                            case "DeviceType":
                                break;
                            // все остальное удаляем
                            default:
                                removeCols.Add(col);
                                break;
                        }
                    }
                    rgvTerminals.Columns.RemoveItems(removeCols);
                }

                else if (FormType == MainWindowFormType.Server)
                {
                    rgvTerminals.Columns["CollectorInfo"].CellEditTemplate = null;
                    rgvTerminals.Columns["DeviceState"].CellEditTemplate = null;
                    rgvTerminals.Columns["IP"].IsReadOnly=true;
                    rgvTerminals.Columns["IP"].CellEditTemplate = null;
                    rgvTerminals.Columns["NetAddress"].IsReadOnly = true;
                    rgvTerminals.Columns["NetAddress"].CellEditTemplate = null;
                    rgvTerminals.Columns["DeviceType"].IsVisible = true;
                    rgvTerminals.Columns["CheckBox"].IsVisible = true;

                    // некоторые колонки удаляем
                    var removeCols = new List<Telerik.Windows.Controls.GridViewColumn>();
                    // In Server mode only Name and columns without a UniqueName survive this pass.
                    foreach (Telerik.Windows.Controls.GridViewColumn col in rgvTerminals.Columns)
                    {
                        var uniquename = col.UniqueName;
                        if (uniquename != null)
                        {
                            if (uniquename == "Name") continue;
                            removeCols.Add(col);
                        }
                    }
                    rgvTerminals.Columns.RemoveItems(removeCols);
                   

                }
                else if (FormType == MainWindowFormType.VirtualDevices)
                {
                    // некоторые колонки удаляем
                    var removeCols = new List<Telerik.Windows.Controls.GridViewColumn>();
                    foreach (Telerik.Windows.Controls.GridViewColumn col in rgvTerminals.Columns)
                    {
                        var uniquename = col.UniqueName;
                        if (uniquename == null) continue;

                        switch (uniquename)
                        {
                            // оставляем то, что не надо удалять
                            case "IP":
                            case "NetAddress":
                            case "CheckBox":
                            case "Identificator":
                            case "LastTXTime":
                            case "LastErrorStringDate":
                            case "Name":
                            case "CollectorInfo":
                            case "DeviceState":
                                break;
                            // DeviceType is kept and, unlike the other kept columns, is forced
                            // visible here.
                            case "DeviceType":
                                col.IsVisible = true;
                                break;
                            // все остальное удаляем
                            default:
                                // For each removed column, existing group descriptors are cleared
                                // before one DeviceState descriptor is added, so the grid ends
                                // with exactly one grouping by DeviceState. If no column is
                                // removed, grouping is left as it was. The DeviceState column is
                                // hidden, so the state then shows only through the group headers.
                                removeCols.Add(col);
                                if ((rgvTerminals.GroupDescriptors != null) && (rgvTerminals.GroupDescriptors.Count > 0))
                                    rgvTerminals.GroupDescriptors.Clear();
                                GroupDescriptor groupDescriptor = new GroupDescriptor()
                                {
                                    Member = "DeviceState",
                                    SortDirection = ListSortDirection.Ascending,
                                    DisplayContent = ScoutConfig.Properties.Resources.MainWindow_StateCaption


                                };
                                if (rgvTerminals.GroupDescriptors != null)
                                    rgvTerminals.GroupDescriptors.Add(groupDescriptor);
                                rgvTerminals.Columns["DeviceState"].IsVisible = false;
                                break;
                        }
                    }
                    rgvTerminals.Columns.RemoveItems(removeCols);

                }
                // Bound last, so the grid first renders with its final column set.
                rgvTerminals.ItemsSource = ViewModel.DevicesInformation;


            }
            catch (Exception e)
            {
                ErrorLogClass.OnGetError(e);
            }
        }

        /// <summary>
        /// снимает отметку с приборов, которые нельзя настраивать
        /// </summary>
        void CheckTerminalsForSave()
        {
            // A null collection is skipped. Otherwise every device with CanConfig false is
            // unchecked, and devices that can be configured keep their current IsChecked state.
            if (ViewModel.DevicesInformation != null)
            {
                foreach (var deviceInformation in ViewModel.DevicesInformation)
                {
                    if (!deviceInformation.CanConfig) deviceInformation.IsChecked = false;

                }
            }
        }
        /// <summary>
        /// Runs for every realized row. A row is expandable only when its item is a
        /// DeviceInformation with at least one entry in Nodes. In Local mode every row is also set
        /// expanded, while in other modes each device row gets a tooltip.
        /// </summary>
        void rgvTerminals_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            try
            {
                GridViewRow displayedRow = e.Row as GridViewRow;
                if(displayedRow != null)
                {
                    var deviceInfo = displayedRow.Item as DeviceInformation;
                    bool expandStatement = false;
                    // всплывает подсказка для строчки - состояние работы линии, серийный номер и т.п.
                    if ((deviceInfo != null)||(FormType==MainWindowFormType.Local))
                    {
                        if (deviceInfo != null)
                        {
                            if (FormType != MainWindowFormType.Local)
                            {
                                var toolTip = new ToolTip();
                                // ContentProperty here resolves to ContentControl.ContentProperty,
                                // the same dependency property a ToolTip uses for its content. The
                                // binding has no path, so ToolTipConverter receives the whole data
                                // context, not a single property.
                                toolTip.SetBinding(
                                    ContentProperty, 
                                    new Binding()
                                    {
                                        Converter = new ToolTipConverter()
                                    }
                                );
                                ToolTipService.SetToolTip(displayedRow, toolTip);
                            }
                            // Nodes is read without a null check, so any DeviceInformation
                            // reaching this line must have a non-null Nodes collection.
                            if (deviceInfo.Nodes.Count != 0)
                            {

                                expandStatement = true;

                            }
                        }

                    }
                    displayedRow.IsExpandable = expandStatement;
                    if (FormType == MainWindowFormType.Local)
                    {
                        displayedRow.IsExpanded = true;
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorLogClass.OnGetError(exc);
            }
        }
        /// <summary>
        /// Заполняет дерево приборов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rgvTerminals_RowDetailsTemplateApplied(object sender, RowLoadedEventArgs e)
        {
            // Handles the child grid created for an expanded device row: sender is that child
            // RadGridView, and the item of its parent row supplies the data. The row is left
            // untouched if the parent item is not a DeviceInformation or its Nodes is null.
            if (e.Row.GridViewDataControl != null && e.Row.GridViewDataControl.ParentRow != null)
            {
                var deviceInfo = e.Row.GridViewDataControl.ParentRow.Item as DeviceInformation;
                if (deviceInfo != null)
                {
                    if (deviceInfo.Nodes != null)
                    {
                        
                            // The tooltip shows the row's data context through the
                            // ConnectionTypeTemplate resource. If that resource is missing or is
                            // not a DataTemplate, the cast yields null and the tooltip has no
                            // template.
                            var toolTip = new ToolTip()
                            {
                                Content = e.Row.DataContext,
                                ContentTemplate = (rgvTerminals.Resources["ConnectionTypeTemplate"] as DataTemplate)
                            };

                            ToolTipService.SetToolTip(e.Row, toolTip);
                        ((RadGridView)sender).ItemsSource = deviceInfo.Nodes;
                    }
                }
            }
        }
        /// <summary>
        /// запрещает группировку по идентификатору и по объекту на карте, отображает кнопку разворачивания/сворачивания
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rgvTerminals_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            // Grouping is cancelled only for the Place action, so removing or moving an existing
            // group is never blocked. A plain GroupDescriptor is checked by its Member name and a
            // ColumnGroupDescriptor by its column type; any other descriptor type is ignored.
            // Every action that is not cancelled is passed to ShowCollapseColumnWhenGrouping with
            // the member name or the column's unique name.
            var gr = sender as RadGridView;
            if(e.GroupDescriptor == null) return;
            
            if (e.GroupDescriptor is GroupDescriptor)
            {
                // Запрет любой группировки по Идентификационному номеру
                if (e.Action == GroupingEventAction.Place)
                {
                    if (((GroupDescriptor)e.GroupDescriptor).Member == DeviceInformation.PropertNames.Identificator)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                SharedStaticClass.ShowCollapseColumnWhenGrouping(gr, e.Action, ((GroupDescriptor)e.GroupDescriptor).Member);
            }
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                // Запрет любой группировки по объекту на карте
                if (e.Action == GroupingEventAction.Place)
                {
                    // Any GridViewImageColumn counts here, not only one particular column.
                    if (((ColumnGroupDescriptor)e.GroupDescriptor).Column is GridViewImageColumn)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                SharedStaticClass.ShowCollapseColumnWhenGrouping(gr, e.Action, ((ColumnGroupDescriptor)e.GroupDescriptor).Column.UniqueName);
            }
        }


        #region проверка введенных значений
        
        /// <summary>
        /// Sends the new work mode to the three panels that each have a change-work-mode button, so
        /// all of them show the same mode.
        /// </summary>
        public void UpdateButtonChangeWorkModes(VirtualWorkMode workMode)
        {
             myTermPanelPref.UpdateButtonChangeWorkMode(workMode);
             myTermPanelWire.UpdateButtonChangeWorkMode(workMode);
                myInputWiresPanel.UpdateButtonChangeWorkMode(workMode);
           
        }
        #endregion


        #region все изменения котролов на формах

        #region событие загрузки формы
        /// <summary>
        /// Order matters here. The default docking layout is captured into O4Qo2B8I4I before any
        /// saved layout is applied, so it can serve as the fallback when a saved file loads nothing
        /// or throws.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.AppPreferences.IsOpenedToFullScreenOnStart)
            {
                this.WindowState = WindowState.Maximized;
            }
            
            // dpWires.Tag gets a reference to this window.
            dpWires.Tag = this;

            // Панели не отображаются в режиме Эмулятора
            if(FormType == MainWindowFormType.Emulator)
            {
                myTermPanelPref.Visibility = System.Windows.Visibility.Collapsed;
                myTermPanelWire.Visibility = System.Windows.Visibility.Collapsed;
                btnSetPassword.Visibility = System.Windows.Visibility.Collapsed;
                btnReset.Visibility = System.Windows.Visibility.Collapsed;
                
                btnWriteMainPreferences.Visibility = System.Windows.Visibility.Collapsed;
                btnWriteWirePreferences.Visibility = System.Windows.Visibility.Collapsed;
                btnUpdateFirmWare.Visibility = System.Windows.Visibility.Collapsed;
            }

            this.rpgRight.SelectedItem = this.dpWires;

            O4Qo2B8I4I = ScoutConfig.ControlsExtensions.TelericDockingHelper.SaveLayoutAsString(this.mainRadDocking);
            
            if (!ViewModel.AppPreferences.IsPanelsFixed)
            {
                // Server has its own layout file, and Local, VirtualDevices and Emulator all share
                // layoutLocal.xml. For example, FormType Server reads layoutServer.xml, resolved
                // against the current working directory.
                string layoutFile = FormType == MainWindowFormType.Server ? "layoutServer.xml" : "layoutLocal.xml";
                if (File.Exists(layoutFile))
                {
                    try
                    {
                        string configString = File.ReadAllText(layoutFile);
                        ScoutConfig.ControlsExtensions.TelericDockingHelper.LoadLayoutFromString(
                            this.mainRadDocking,
                            configString
                        );
                        // A file that parses but leaves the docking with no items would hide every
                        // pane, so the captured default layout is applied instead.
                        if(this.mainRadDocking.Items.Count == 0) ScoutConfig.ControlsExtensions.TelericDockingHelper.LoadLayoutFromString(this.mainRadDocking, O4Qo2B8I4I);
                    }
                    catch (Exception ex)
                    {
                        ScoutConfig.SharedClasses.ErrorLogClass.OnGetError(ex);
                        // The fallback load has its own try, so a second failure is only written
                        // to the log and does not stop the rest of Loaded.
                        try
                        {
                            ScoutConfig.ControlsExtensions.TelericDockingHelper.LoadLayoutFromString(this.mainRadDocking, O4Qo2B8I4I);
                        }catch(Exception ex2)
                        {
                            ScoutConfig.SharedClasses.ErrorLogClass.WriteErrorLog(ex2);
                        }
                    }
                }
            }
            // The net data log tab can be visible only in Local mode, where it follows
            // IsNetDataLogPanelVisible. The event log view always starts collapsed.
            if (FormType == MainWindowFormType.Local)
            {
                this.rgvTerminals.AutoExpandGroups = true;
                this.NetDataLogViewTab.Visibility = ViewModel.AppPreferences.IsNetDataLogPanelVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.NetDataLogViewTab.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.eventLogView.Visibility = System.Windows.Visibility.Collapsed;
            this.DataLogViewTab.Visibility = ViewModel.AppPreferences.IsDataLogPanelVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // загружаем форму из файла
            try
            {
                // Settings objects are kept in fields so Closed can save the same grids' state. If
                // construction succeeds but LoadState throws, the field is still set, and Closed
                // will later save the current state over that file.
                aScofKv9dg = new RadGridViewSettings(this.rgvTerminals);
                string fileName = GetTerminalsSettingsFileName();
                aScofKv9dg.LoadState(fileName);
            }
            catch (Exception ex)
            {
                ScoutConfig.SharedClasses.ErrorLogClass.WriteErrorLog(ex);
            }

            try
            {
                dL4oejGoTA = new RadGridViewSettings(this.rgvTasks);
                string fileName = GetTasksSettingsFileName();
                dL4oejGoTA.LoadState(fileName);
            }
            catch (Exception ex)
            {
                ScoutConfig.SharedClasses.ErrorLogClass.WriteErrorLog(ex);
            }
            // The preferences object is passed as the thread's start argument. The thread is not
            // waited on, so Loaded continues at once.
            Thread t = new System.Threading.Thread(UpdateLibrariesAsynch);
            t.Start(ViewModel.AppPreferences);//обновляем библиотеки в фоновом режиме

            // InitPref runs only while Ft2ovcNpGh is null.
            if (Ft2ovcNpGh != null) return;
            InitPref();
        }
        /// <summary>
        /// полный путь файла с настройками таблицы Устройства
        /// </summary>
        /// <returns></returns>
        private string GetTerminalsSettingsFileName()
        {
            // FormType is formatted by its enum name, so Server gives
            // "Resources/TerminalsCfg'Server'.dat", quotes included. Closed calls the same method,
            // so each form type reads and writes its own settings file.
            return String.Format("Resources/TerminalsCfg'{0}'.dat", FormType);
        }
        /// <summary>
        /// полный путь файла с настройками таблицы Задачи
        /// </summary>
        /// <returns></returns>
        private string GetTasksSettingsFileName()
        {
            // The tasks grid uses the same scheme, so Local gives "Resources/Tasks'Local'.dat".
            return String.Format("Resources/Tasks'{0}'.dat", FormType);
        }
        /// <summary>
        /// делаем необходимые действия перед закрытием
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MainWindow_Closed(object sender, EventArgs e)
        {
            // All cleanup steps share one try, so an exception in an early step skips every step
            // after it, and the error is only logged.
            try
            {
                // ConfigTransport is cleared only when Ft2ovcNpGh is set.
                if (Ft2ovcNpGh != null)
                    ConfigTransport = null;
                if (ybaow3EfFH != null)
                {
                    // The window reference and the OnError handler are detached before the field
                    // is cleared, so that object no longer points back into this closed window.
                    ybaow3EfFH.MainWindowInstance = null;
                    ybaow3EfFH.OnError -= Libraries_OnError;
                    ybaow3EfFH = null;
                }
                if (!ViewModel.AppPreferences.IsPanelsFixed)
                {
                    string layoutFile = FormType == MainWindowFormType.Server ? "layoutServer.xml" : "layoutLocal.xml";

                    // Deleting first and then appending makes the write replace the old layout,
                    // not add to it.
                    if (File.Exists(layoutFile))
                        File.Delete(layoutFile);

                    File.AppendAllText(
                        layoutFile,
                        ScoutConfig.ControlsExtensions.TelericDockingHelper.SaveLayoutAsString(
                              this.mainRadDocking)
                    );
                }

                // Settings are saved only for grids whose settings object was created in Loaded,
                // to the same file names used there.
                if (aScofKv9dg != null)
                {
                    string fileName = GetTerminalsSettingsFileName();
                    aScofKv9dg.SaveState(fileName);
                }
                if (dL4oejGoTA != null)
                {
                    string fileName = GetTasksSettingsFileName();
                    dL4oejGoTA.SaveState(fileName);
                }

                // Closes the worker identified by EfcogTAgsg through the shared WorkerController
                // instance.
                WorkerController.Instance.CloseWorker(EfcogTAgsg);

                // Removes Libraries_OnError from the static ErrorLogClass.GetError event. A
                // handler left on a static event would keep this window reachable after it closes.
                ScoutConfig.SharedClasses.ErrorLogClass.GetError -= new SharedClasses.ErrorDelegate(Libraries_OnError);
            }
            catch (Exception error)
            {
                ScoutConfig.SharedClasses.ErrorLogClass.WriteErrorLog(error);
            }

        }
        #endregion

        #endregion

        /// <summary>
        /// Writes the same status message to both terminal panels, to the input wires panel and to
        /// the event log view's MainInfo.
        /// </summary>
        private void UpdateStatus(string mess)
        {
            this.myTermPanelPref.Status = mess;
            this.myTermPanelWire.Status = mess;
            this.myInputWiresPanel.Status = mess;
            this.eventLogView.ViewModel.MainInfo = mess;
        }

        /// <summary>
        /// Only a double click acts; a single click does nothing.
        /// </summary>
        private void errorMessTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ClickCount == 2)
            {
                // The path is relative, so it is resolved against the current working directory.
                // Process.Start with a file path opens the file with the program associated with
                // its extension. If the file is missing nothing is opened, but the error border is
                // hidden either way.
                string errorPath = "app\\errLog.log";
                if(File.Exists(errorPath))
                    Process.Start(errorPath);
                this.ViewModel.ShowErrorBorder = Visibility.Collapsed;
            }
        }
    }
}

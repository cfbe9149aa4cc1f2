/*
 * Lua-callable methods that drive online-check message windows and the step list, and export a
 * check report to PDF. Open windows are looked up by the guid string in the
 * onlineCheckMessageBoxes field, and the step list is rebuilt into onlineCheckSteps before being
 * handed to UpdateOnlineCheckSteps. onlinecheck_saveas builds report data from a Lua table and
 * renders it through a Stimulsoft template to a PDF file. It then reopens that file with PdfSharp
 * to embed the same data as JSON, so the PDF carries its source data. The delegate types give
 * signatures for log, progress, clear, device and report-saving callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json;
using NLua;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using ScoutConfig.ControlsExtensions.Views;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;
using ScoutConfig.Properties;
using ScoutConfig.StandManagerPanel.ViewModels;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Informator;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;

namespace ScoutConfig.StandManagerPanel
{
  public partial class LuaAdapter
  {
    /// <summary>
    /// Callback signature taking a display color and the text to log.
    /// </summary>
    public delegate void PrintLogDelegate(Color color, string text);

    public delegate void PrintProcentStateDelegate(double state);

    public delegate void ClearDelegate();

    public delegate void SetDeviceDelegate(UniqueTerminalId terminalId);

    protected delegate void LuaCprintfDelegate(Color color, string message);

    public delegate void LuaSaveReportAsDelegate(string fileName);

    /// <summary>Закрыть окно сообщения онлайн-проверки</summary>
    /// <param name="guid">Идентификатор сообщения, главного окна</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void onlinecheck_close(string guid)
    {
      Guid guidId;
      // Parsing only checks the format and the parsed value is discarded, so the lookup below must
      // use exactly the string the window was stored under; an unknown but well-formed guid does
      // nothing.
      if (!Guid.TryParse(guid, out guidId))
      {
        throw new ArgumentException(Resources.luaScript_LuaException_GuidParseError);
      }

      LuaOnlineCheckMessageBoxViewModel messageBoxViewModel;
      if (this.onlineCheckMessageBoxes.TryGetValue(guid, out messageBoxViewModel))
      {
        // The window is closed before its entry is removed, so a failing Close leaves the entry in
        // place.
        messageBoxViewModel.Close();
        onlineCheckMessageBoxes.TryRemove(guid, out messageBoxViewModel);
      }
      
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void onlinecheck_updatewindowtext(string guid, string caption = null, string text = null)
    {
      Guid guidId;
      // Same format check as onlinecheck_close; the dictionary key is still the raw string.
      if (!Guid.TryParse(guid, out guidId))
      {
        throw new ArgumentException(Resources.luaScript_LuaException_GuidParseError);
      }
      
      
      LuaOnlineCheckMessageBoxViewModel messageBoxViewModel;
      if (onlineCheckMessageBoxes.TryGetValue(guid, out messageBoxViewModel))
      {
        // A null or empty argument keeps the current value, so a script can change only the
        // caption or only the text.
        if (!string.IsNullOrEmpty(caption))
        {
          messageBoxViewModel.Caption = caption;
        }
        if (!string.IsNullOrEmpty(text))
        {
          messageBoxViewModel.Text = text;
        }
      }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void onlinecheck_setsteplist(LuaTable steps)
    {
            
      // Cleared first so the new Lua table fully replaces the old list; entries that are not
      // tables are skipped.
      onlineCheckSteps.Clear();
      foreach (var item in steps.Values)
      {
        var addStep = item as LuaTable;
        if (addStep != null)
        {
          var indexStr = addStep["index"].ToString();
          var name = addStep["name"].ToString();
          // GetOrAdd keeps the first step when two entries share an index, and int.Parse throws if
          // the index does not read as an integer.
          onlineCheckSteps.GetOrAdd(int.Parse(indexStr), new StepViewModel {Name = name, Id = int.Parse(indexStr)});
        }
      }
      UpdateOnlineCheckSteps(onlineCheckSteps.Values);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void onlinecheck_saveas(string fileName, LuaTable table, bool openAfterSave = true)
    {
      // An empty name opens a save dialog, and Cancel returns before any report is built or any
      // file is written.
      if (string.IsNullOrEmpty(fileName))
      {
        var saveFileDialog = new SaveFileDialog();
        saveFileDialog.Filter = Resources.OnlineCheck_Export_ReportData_Pdf_Filter;
        if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
        {
          return;
        }
        
        fileName = saveFileDialog.FileName;
      }

      var testRepotDataResult = TestReportDataBuilder.Build(table);

      StiReport report = new StiReport();
      report.Load(Resources.OnlineCheckReportTemplate);
      // The data is registered after the template is loaded, which would reset it; both must
      // happen before Render.
      report.RegData(Resources.OnlineCheck_Report_ModelName, testRepotDataResult);


      var settings = new StiPdfExportSettings();
      // Images in the exported PDF are rendered at 300 dpi.
      settings.ImageResolution = 300.0f;
      report.Render();

      {
        byte[] raw = null;

        // The PDF is exported to memory first and its bytes are then written to the file, which
        // the using block closes before PdfReader reopens it.
        using (var memoryStream = new MemoryStream())

        {
          report.ExportDocument(StiExportFormat.Pdf, memoryStream, settings);
          raw = memoryStream.ToArray();
          using (FileStream file = System.IO.File.Create(fileName))
          {
            file.Write(raw, 0, raw.Length);
            file.Flush();
            file.Close();
          }
        }

        // The same report data that fed the template is serialized to UTF-8 JSON and stored as a
        // PDF custom value under a resource key, and the file is saved over itself.
        var jsonSource = JsonConvert.SerializeObject(testRepotDataResult);
        byte[] srcArr = Encoding.UTF8.GetBytes(jsonSource);

        var doc = PdfReader.Open(fileName);
        var cCustomValue = new PdfCustomValue(srcArr);
        PdfCustomValues customValues = doc.CustomValues;

        customValues[Resources.OnlineCheckAdapter_onlinecheck_savereportas_ReportModelData] = cCustomValue;
        doc.Save(fileName);
      }


      if (openAfterSave)
      {
        // Process.Start with a file path opens the PDF in the shell's default viewer.
        System.Diagnostics.Process.Start(fileName);
      }
    }
  }
}

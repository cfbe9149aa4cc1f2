/*
 * Reads a script file as Windows-1251 and splits it into an optional two-line header (a name and
 * semicolon-separated image names, each prefixed "--") and a body, exposed as change-notifying
 * properties for binding. Text holds the edited body and SavedText holds the last loaded or saved
 * body. SaveChanges writes the header and body back, and UndoChange restores Text from SavedText.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.StandManagerPanel {
  public class ScriptFile : INotifyPropertyChanged {
    private string _imageNames;
    private string _name;
    private string _fileName;
    private string _savedText;
    private string _text;
    private ImageSource _image;

    public string Name {
      get { return _name; }
      set {
        _name = value;
        OnPropertyChanged("Name");
      }
    }

    public string FileName {
      get { return _fileName; }
      set {
        _fileName = value;
        OnPropertyChanged("FileName");
      }
    }

    public string SavedText {
      get { return _savedText; }
      private set {
        _savedText = value;
        OnPropertyChanged("SavedText");
      }
    }

    public string Text {
      get { return _text; }
      set {
        _text = value;
        OnPropertyChanged("Text");
      }
    }

    public ImageSource Image {
      get { return _image; }
      private set {
        _image = value;
        OnPropertyChanged("Image");
      }
    }

    /// <summary>
    /// Clears Image, then takes the first listed name that exists and loads as a Bitmap. It looks
    /// in the script's folder first and then tries the names as given, so FileName must be set
    /// before this setter runs.
    /// </summary>
    public string ImageNames {
      get { return _imageNames; }
      set {
        Image = null;
        _imageNames = value;
        var images = _imageNames.Split(';');
        
        foreach (var image in images
                                .Where(imageName => File.Exists(Path.GetDirectoryName(_fileName) + "\\" + imageName))
                                .Select(imageName => System.Drawing.Image.FromFile(Path.GetDirectoryName(_fileName) + "\\" + imageName)).OfType<Bitmap>()) {
          Image = image.ToImageSource();
          break;
        }

        if (Image == null) {
          foreach (var image in images
                                  .Where(File.Exists)
                                  .Select(System.Drawing.Image.FromFile).OfType<Bitmap>()) {
            Image = image.ToImageSource();
            break;
          }
        }
      }
    }

    public ScriptFile() {
    }

    /// <summary>
    /// A missing file gives empty Text equal to SavedText, so SaveChanges writes nothing until the
    /// body is edited.
    /// </summary>
    public ScriptFile(string fileName) {
      SavedText = "";
      FileName = fileName;
      if (!File.Exists(fileName)) {
        Text = "";
        Name = fileName;
        return;
      }

      var text = File.ReadAllText(fileName, Encoding.GetEncoding(1251));
      var textLines = text.Split(new[]{"\r\n"}, StringSplitOptions.None);

      // Content without a CRLF has no header: all of it becomes the body, and the path serves as
      // the name.
      if (textLines.Length < 2) {
        Text = text;
        SavedText = Text;
        Name = fileName;
        return;
      }
      Name = GetWithOutCommentChars(textLines[0]);
      ImageNames = GetWithOutCommentChars(textLines[1]);

      // Skips both header lines and their two CRLF pairs; for example, "--A" (3 characters) and
      // "--b.png" (7) put the body at index 14.
      var bodyStart = textLines[0].Length + textLines[1].Length + 4;
      Text = bodyStart < text.Length ? text.Substring(bodyStart) : "";
      SavedText = Text;
    }

    /// <summary>
    /// Removes a leading "--" and trims the rest; a line of two characters or fewer is returned
    /// unchanged.
    /// </summary>
    private static string GetWithOutCommentChars(string text) {
      if (text.Length > 2 && text.Substring(0, 2) == "--")
        return text.Substring(2).Trim();
      return text;
    }

    public void SaveChanges() {
      // Only the body is compared, so changing Name or ImageNames alone writes nothing.
      if (SavedText == Text)
        return;
      if (File.Exists(FileName))
        File.Delete(FileName);
      // Adds the "--" prefixes back so the constructor strips them on the next load.
      File.WriteAllText(FileName, $"--{Name}\r\n--{ImageNames}\r\n{Text}", Encoding.GetEncoding(1251));
      SavedText = Text;
    }

    public void UndoChange() {
      Text = SavedText;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName) {
      var handler = PropertyChanged;
      handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}

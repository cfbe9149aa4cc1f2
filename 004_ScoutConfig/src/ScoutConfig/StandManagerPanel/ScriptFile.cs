/*
 * Loads, edits and saves a script file. Its first two lines, each prefixed with "--", hold the
 * display name and a semicolon-separated list of image files, and the rest is the script body. The
 * constructor parses that layout, ImageNames turns the list into the first loadable bitmap, and
 * SaveChanges writes the same layout back. SavedText holds the last loaded or saved body, so
 * comparing it with Text shows unsaved edits and lets UndoChange revert them. Every setter raises
 * PropertyChanged for binding.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Файл скрипта
    /// </summary>
    public class ScriptFile : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields; each public property writes its field and then raises PropertyChanged
        /// with the property name.
        /// </summary>
        private string imageNames;
        private string name;
        private string fileName;
        private string savedText;
        private string text;
        private ImageSource image;

        /// <summary>
        /// Название скрипта
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }


        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName 
        {
            get { return fileName; }
            set
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Записанные данные
        /// </summary>
        public string SavedText
        {
            get { return savedText; }
            private set
            {
                savedText = value;
                OnPropertyChanged("SavedText");
            }
        }

        /// <summary>
        /// Текст скрипта
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Изображение
        /// </summary>
        public ImageSource Image
        {
            get { return image; }
            private set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        public string ImageNames
        {
            get
            {
                return imageNames;
            }
            set
            {
                // Cleared first so that a list with no loadable bitmap leaves Image null instead
                // of keeping the previous picture.
                Image = null;
                imageNames = value;
                var names = imageNames.Split(';');
                // Names are first resolved against the directory of the script file, so the
                // fileName field must be set before this setter runs; the first file that exists
                // and loads as a Bitmap wins, and the remaining names are not opened.
                foreach (
                    var pic in
                        names.Where((s => File.Exists(Path.GetDirectoryName(fileName) + "\\" + s)))
                            .Select(s => System.Drawing.Image.FromFile(Path.GetDirectoryName(fileName) + "\\" + s))
                            .OfType<System.Drawing.Bitmap>())
                {
                    Image = pic.ToImageSource();
                    break;
                }

                // Fallback that tries each name as given, either relative to the working directory
                // or as an absolute path.
                if (Image == null)
                    foreach (var pic in names.Where(File.Exists).Select(System.Drawing.Image.FromFile).OfType<System.Drawing.Bitmap>())
                    {
                        Image = pic.ToImageSource();
                        break;
                    }

            }
        }

        /// <summary>
        /// Пустой конструктор
        /// </summary>
        public ScriptFile()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="fileName"></param>
        public ScriptFile(string fileName)
        {
            // Записанные данные пустые
            SavedText = "";
            // Set before ImageNames is assigned below, because the image lookup builds its paths
            // from it.
            FileName = fileName;

            // В случае если файл не существует
            if (!File.Exists(fileName))
            {
                // Пустой текст
                Text = "";

                // Название - имя файла
                Name = fileName;
            }
            else
            {
                // Read as Windows-1251, the same encoding SaveChanges writes.
                var allText = File.ReadAllText(fileName, Encoding.GetEncoding(1251));

                // Список строк
                var lines = allText.Split(new[] { "\r\n" }, StringSplitOptions.None);

                // Если строк меньше двух, все считаем текстом
                if (lines.Length < 2)
                {
                    Text = allText;
                    SavedText = Text;
                    Name = fileName;
                }
                else
                {
                    // Первая строка используется как название
                    Name = GetString(lines[0]);
                    // The body starts after both header lines and their two "\r\n" separators. For
                    // "--A\r\n--b.png\r\nbody" the offset is 3 + 7 + 4 = 14, which gives "body"; a
                    // file with exactly two lines gets an empty body.
                    ImageNames = GetString(lines[1]);
                    // Все остальное считаем текстом
                    Text = lines.Length > 2 ? allText.Substring(lines[0].Length + lines[1].Length + 4) : "";
                    SavedText = Text;
                }
            }
        }

        /// <summary>
        /// Strips a leading "--" and the surrounding whitespace; a string of length two or less,
        /// such as "--" itself, is returned unchanged.
        /// </summary>
        private static string GetString(string s)
        {
            if (s.Length > 2 && s.Substring(0, 2) == "--")
            {
                return s.Substring(2).Trim();
            }
            return s;
        }

        /// <summary>
        /// Сохранение изменений
        /// </summary>
        public void SaveChanges()
        {
            // Only body edits trigger a write; a changed Name or ImageNames on its own is not
            // saved.
            if (SavedText == Text)
                return;

            if (File.Exists(FileName))
                File.Delete(FileName);
            // Writes the two "--" header lines followed by the body, which is the layout the
            // constructor parses.
            File.WriteAllText(FileName, string.Format(@"--{0}
--{1}
{2}", Name, ImageNames, Text), Encoding.GetEncoding(1251));
            // Marks the body as saved so that a later SaveChanges with no edits skips the write.
            SavedText = Text;
        }

        public void UndoChange()
        {
            // Reverts to the last loaded or saved body.
            Text = SavedText;
        }

        #region Реализация INotifyPropertyChanged

        /// <summary>
        /// Событие изменения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Метод вызова события PropertyChanged объекта
        /// </summary>
        /// <param name="propertyName">Название свойства</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion 
    }
}

using System.Collections.Generic;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Параметр основных настроек
    /// </summary>
    public class MainPreferenceType : ParameterType
    {
        /// <summary>
        /// Группа параметра
        /// </summary>
        public MainPreferenceGroup Group { get; private set; }

        /// <summary>
        /// Параметры колонок
        /// </summary>
        public List<MainPreferenceType> ColumnParameters { get { return _columnParameters; } }

        /// <summary>
        /// A string preference that takes only ASCII text (ascii="true" in the capabilities database).
        /// </summary>
        public bool IsAscii { get; set; }
        /// <summary>
        /// Shared with the clone: Clone copies the element references, so both lists hold the same
        /// column parameter objects.
        /// </summary>
        private readonly List<MainPreferenceType> _columnParameters;

        /// <summary>
        /// Конструктор параметра основных настроек
        /// </summary>
        /// <param name="group">группа, к которой относится параметр основных настроек</param>
        /// <param name="name">имя</param>
        /// <param name="caption">заголовок</param>
        /// <param name="tip">подсказка </param>
        /// <param name="minValue">минимальное значение</param>
        /// <param name="maxValue">максимальное значение</param>
        /// <param name="measuringEnds">Единицы измерения промежутка между минимальным максимальным значернием (без 
        ///     он учитывается в заголовке)</param>
        /// <param name="type">тип - соответствует свойству Type типа PortParameterType</param>
        /// <param name="defaultValue">значение параметра по умолчанию</param>
        /// <param name="factor">фактор увеличения, если двоичное значение необходимо умножить</param>
        /// <param name="canBaseVersion">Версия бэйза, в котопрой появилась опция (0 для версий до 3)</param>
        public MainPreferenceType(MainPreferenceGroup group, string name, string caption, string tip, string minValue, string maxValue,
            string measuringEnds, string type, string defaultValue, string factor, byte canBaseVersion)
            : base(name, caption, tip, minValue, maxValue, measuringEnds, type, defaultValue, factor, canBaseVersion)
        {
            // The list is created before Group is set so ColumnParameters is never null, even for
            // a parameter that has no columns.
            _columnParameters = new List<MainPreferenceType>();
            Group = group;
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        public MainPreferenceType Clone()
        {
            // The group gets its own instance so a clone edited in the UI does not change the
            // group of the original parameter.
            MainPreferenceGroup group = new MainPreferenceGroup { Id = Group.Id, Name = Group.Name, Tip = Group.Tip };
            // Values go back through the string constructor, so the base class parses them again;
            // ToString output must stay readable by that parsing.
            var newOne = new MainPreferenceType(group, Name, Caption, Tip, MinValue.ToString(), MaxValue.ToString(),
                                         MeasuringEnds, Type.ToString(), DefaultValue.ToString(), Factor.ToString(), CanBaseVersion);
            newOne.IsAscii = IsAscii;
            // Allowable values and column parameters are copied as references, so only the list
            // containers are new.
            newOne.AllowableValues.AddRange(AllowableValues);
            newOne.ColumnParameters.AddRange(ColumnParameters);
            return newOne;
        }
    }
}

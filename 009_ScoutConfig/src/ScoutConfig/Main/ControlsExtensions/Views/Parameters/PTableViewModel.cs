/*
 * Holds a view model that exposes the same three sample rows twice. One copy is a DataTable with
 * FirstName, LastName and IsActive columns, and the other is an observable collection of Person
 * objects. Both are filled once in the constructor. Each setter raises a change notification under
 * its own name, so replacing either whole value refreshes bindings.
 */
using System.Collections.ObjectModel;
using System.Data;
using ScoutConfig.Common.MVVM;
using Scout.MT600.Configuration;

namespace ScoutConfig.Main.ControlsExtensions.Views.Parameters
{
    public class PTableViewModel : ViewModelBase
    {

        #region Fields

        private DataTable _peopleTable;
        private ObservableCollection<Person> _people;


        #endregion

        #region Properties
        public DataTable PeopleTable
        {
            get { return _peopleTable; }
            set
            {
                _peopleTable = value;
                OnPropertyChanged("PeopleTable");
            }
        }

        public ObservableCollection<Person> People
        {
            get { return _people; }
            set
            {
                _people = value;
                OnPropertyChanged("People");
            }
        }

        #endregion


        #region Constructors
        public PTableViewModel()
        {
            PeopleTable = new DataTable();

            PeopleTable.Columns.Add("FirstName", typeof(string));
            PeopleTable.Columns.Add("LastName", typeof(string));
            PeopleTable.Columns.Add("IsActive", typeof(bool));
            // Row values are matched to columns by position, so the columns must exist first and
            // each row's values must follow their order.
            PeopleTable.Rows.Add("John", "Doe", true);
            PeopleTable.Rows.Add("Jane", "Smith", false);
            PeopleTable.Rows.Add("Michael", "Johnson", true);

            // Adding or removing items notifies bindings, but edits to a Person's properties do
            // not, because Person raises no change events.
            People = new ObservableCollection<Person>
            {
                new Person { FirstName = "John", LastName = "Doe", IsActive= true },
                new Person { FirstName = "Jane", LastName = "Smith", IsActive= false },
                new Person { FirstName = "Michael", LastName = "Johnson", IsActive= true }
            };
        }

        #endregion
    }
    public class Person
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsActive { get; set; }
    }
}

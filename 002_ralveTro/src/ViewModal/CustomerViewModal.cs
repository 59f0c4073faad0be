/*
 * Loads the local sales visit headers that have SyncStatus 0 and the given customer type into
 * Items. Each row becomes a slim copy holding the customer, its ids, credit days and two amounts
 * formatted with digit grouping and one decimal. The IsPlannedToday field is reused to carry a hex
 * colour string chosen from the session and visit state. Any exception is turned into an alert, so
 * the constructor never throws. AgeingItems is declared alongside Items but is not filled here.
 */
using ralveTro.Modal;
using ralveTro.Modal.TransTable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace ralveTro.ViewModal
{
    public class CustomerViewModal : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerViewModal"/> class.
        /// </summary>
        public CustomerViewModal(int type)
        {
            try
            {
                using (var conn = new SQLite.SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesVisitHeaderData>();
                    // Both filters are bound parameters; type selects the CustType value.
                    var items = conn.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where SyncStatus=0 and CustType=?", type);
                    Items = new ObservableCollection<SalesVisitHeaderData>();
                    foreach (var item in items)
                    {

                        // The open-session test comes first, so a row whose IsOpenSession is not
                        // "0" gets "#c00d0d" whatever IsVisitClosed holds.
                        if (item.IsOpenSession.Equals("0"))
                        {
                            // The match is case-sensitive: "true" and "1" count as closed, while
                            // "True" falls to the else branch, and a null value throws into the
                            // catch.
                            if (item.IsVisitClosed.Equals("true" )|| item.IsVisitClosed.Equals("1"))
                            {
                                // The value is parsed with the invariant culture but formatted
                                // with the current culture. Under a comma-grouping culture,
                                // "1234.56" gives "1,234.6" and "5" gives "05.0", because "0,0.0"
                                // forces two integer digits.
                                Items.Add(new SalesVisitHeaderData
                                {
                                    Customer = item.Customer,
                                    CustomerId = item.CustomerId,
                                    Id = item.Id,
                                    TotalOutstanding = Convert.ToDouble(item.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                                    CollectionTarget = Convert.ToDouble(item.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                                    CreditDays = item.CreditDays,
                                    IsPlannedToday = "#D5842C",
                                    IsOpenSession = item.IsOpenSession
                                });
                            }else
                            {
                                // An open visit that is not closed gets "#3c3c3b".
                                Items.Add(new SalesVisitHeaderData
                                {
                                    Customer = item.Customer,
                                    CustomerId = item.CustomerId,
                                    Id = item.Id,
                                    TotalOutstanding = Convert.ToDouble(item.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                                    CollectionTarget = Convert.ToDouble(item.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                                    CreditDays = item.CreditDays,
                                    IsPlannedToday = "#3c3c3b",
                                    IsOpenSession = item.IsOpenSession
                                });
                            }
                            
                        }
                        else
                        {
                            // This branch is for rows whose IsOpenSession is anything but "0".
                            Items.Add(new SalesVisitHeaderData
                            {
                                Customer = item.Customer,
                                CustomerId = item.CustomerId,
                                Id = item.Id,
                                TotalOutstanding = Convert.ToDouble(item.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                               
                                CollectionTarget = Convert.ToDouble(item.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"),
                                CreditDays = item.CreditDays,
                                IsPlannedToday = "#c00d0d",
                                IsOpenSession = item.IsOpenSession
                            });
                        }

                    }

                }
            }
            catch (Exception)
            {
                // The alert is not awaited; Items may hold only the rows mapped before the
                // failure, or be null.
                Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }



        }

        /// <summary>
        /// Gets or sets Items List Values
        /// </summary>
        public ObservableCollection<SalesVisitHeaderData> Items { get; set; }
       
        public ObservableCollection<SalesVisitHeaderData> AgeingItems { get; set; }

        /// <summary>
        /// Occurs when Property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This always assigns the value and raises PropertyChanged, by default named after the
        /// calling property.
        /// </summary>
        protected void SetAndRaisePropertyChanged<TRef>(ref TRef field, TRef value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A null field always triggers the update; an equal non-null value is skipped, for example
        /// "x" replaced by "x".
        /// </summary>
        protected void SetAndRaisePropertyChangedIfDifferentValues<TRef>(ref TRef field, TRef value, [CallerMemberName] string propertyName = null) where TRef : class
        {
            if (field == null || !field.Equals(value))
                SetAndRaisePropertyChanged(ref field, value, propertyName);
        }



    }
}

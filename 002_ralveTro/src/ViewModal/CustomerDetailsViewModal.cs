/*
 * Loads the local SQLite sales visit header rows whose Id matches the given value into Items. Each
 * row is copied with its money fields normalised to two decimals. IsPlannedToday is set to "True"
 * when IsOpenSession is "0" and to "False" otherwise. Any failure is reported through an alert
 * instead of being thrown, so construction always completes. The property-change helpers are
 * available to derived code, but Items itself raises no notification.
 */
using ralveTro.Modal;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace ralveTro.ViewModal
{
     internal class CustomerDetailsViewModal : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerDetailsViewModal"/> class.
        /// </summary>
        public CustomerDetailsViewModal(int Id)
        {
            try
            {
                // The connection is disposed when the block ends, including when an exception
                // leaves it.
                using (var conn = new SQLite.SQLiteConnection(App.DatabasePath))
                {
                    // Ensures the table exists, so that querying a fresh database returns no rows
                    // instead of failing.
                    conn.CreateTable<SalesVisitHeaderData>();
                    // Id is bound as a query parameter rather than concatenated into the SQL text.
                    var items = conn.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where Id=?", Id);
                    // This is assigned only after the table is created and queried; a failure
                    // before this point leaves Items null.
                    Items = new ObservableCollection<SalesVisitHeaderData>();
                    foreach (var item in items)
                    {
                        
                        // The comparison is exact string equality, and a null IsOpenSession
                        // throws, which lands in the catch below.
                        if (item.IsOpenSession.Equals("0"))
                        {
                            // Amounts are parsed with the invariant culture, so "." is the decimal
                            // point on every device; for example, "1234.5" becomes "1234.50" and
                            // null becomes "0.00". A non-numeric value throws, so later rows are
                            // skipped and Items keeps only the rows added so far.
                            Items.Add(new SalesVisitHeaderData
                            {
                                Customer = item.Customer,
                                VisitId = item.VisitId,
                                CustomerId = item.CustomerId,
                                Id = item.Id,
                                CreditLimit = Convert.ToDouble(item.CreditLimit??"0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                AvblBalance = Convert.ToDouble(item.AvblBalance ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                TotalOutstanding = Convert.ToDouble(item.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                CollectionTarget = Convert.ToDouble(item.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                CreditDays = item.CreditDays,
                                IsPlannedToday = "True",
                                IsOpenSession = item.IsOpenSession,
                                AverageSales= Convert.ToDouble(item.AverageSales ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                VisitType = item.VisitType,
                                Message= item.Message,
                            });
                        }
                        else
                        {
                            // This is the same copy as above except for IsPlannedToday.
                            Items.Add(new SalesVisitHeaderData
                            {
                                Customer = item.Customer,
                                VisitId = item.VisitId,
                                CustomerId = item.CustomerId,
                                Id = item.Id,
                                CreditLimit = Convert.ToDouble(item.CreditLimit ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                AvblBalance = Convert.ToDouble(item.AvblBalance ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                TotalOutstanding = Convert.ToDouble(item.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                CollectionTarget = Convert.ToDouble(item.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                CreditDays = item.CreditDays,
                                IsPlannedToday = "False",
                                IsOpenSession = item.IsOpenSession,
                                AverageSales= Convert.ToDouble(item.AverageSales ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"),
                                VisitType = item.VisitType,
                                Message = item.Message,
                            });
                        }

                    }

                }
            }
            catch (Exception)
            {
                // The alert is not awaited, because a constructor cannot await; the object is
                // returned while the alert is showing.
                Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        #region Properties

        /// <summary>
        /// Replacing this collection raises no PropertyChanged, so only additions and removals on
        /// the existing collection reach a bound view.
        /// </summary>
        public ObservableCollection<SalesVisitHeaderData> Items { get; set; }

        #endregion
        /// <summary>
        /// Occurs when Property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This always assigns the value and raises PropertyChanged, named after the calling
        /// property by default.
        /// </summary>
        protected void SetAndRaisePropertyChanged<TRef>(ref TRef field, TRef value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This skips the update when the current value equals the new one. For example, "a"
        /// replaced by "a" raises nothing, while a null field always raises, even when the new
        /// value is also null.
        /// </summary>
        protected void SetAndRaisePropertyChangedIfDifferentValues<TRef>(ref TRef field, TRef value, [CallerMemberName] string propertyName = null) where TRef : class
        {
            if (field == null || !field.Equals(value))
                SetAndRaisePropertyChanged(ref field, value, propertyName);
        }


    }
}

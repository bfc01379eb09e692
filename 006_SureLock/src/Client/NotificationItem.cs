using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Windows;
using Utility.Logger;


public sealed class NotificationItem : ViewModelBase
{

  public string CloudId;
  public string SummaryText;
  public DateTime Timestamp;
  public int Kind;
  private string m_strIcon = string.Empty;


  public NotificationItem()
  {
  }

  public string CloudIDProp
  {
    get { return CloudId; }
    set { CloudId = value; }
  }

  public string IconProp
  {
    get { return m_strIcon; }
    set { m_strIcon = value; OnPropertyChanged("IconProp"); }
  }

  public string SummaryProp
  {
    get { return SummaryText; }
    set { SummaryText = value; }
  }



  public NotificationItem CreateItem(string iD, int type, string nT)
  {
    NotificationItem pWorks = new NotificationItem();
    pWorks.CloudIDProp = iD;
    pWorks.Kind = type;
    if (!string.IsNullOrWhiteSpace(nT))
    {
      DateTime.TryParse(nT, out pWorks.Timestamp);
    }

    switch (pWorks.Kind)
    {
      case 0:
        pWorks.SummaryProp = "Exported " + nT;
        pWorks.IconProp = "../resource/images/granted.ico";
        break;

      case 1:
        pWorks.SummaryProp = "Imported " + nT;
        pWorks.IconProp = "../resource/images/denied.ico";
        break;

      case 2:
        pWorks.SummaryProp = "Flush Didn't Started " + nT;
        pWorks.IconProp = "../resource/images/partiallygranted.ico";
        break;
    }
    return pWorks;
  }

  public ObservableCollection<NotificationItem> ReadItemsFromDatabase()
  {
    ObservableCollection<NotificationItem> pWorks = new ObservableCollection<NotificationItem>();
    try
    {
    using (SQLiteConnection pCon = new SQLiteConnection(Utility.Database.SQLiteDBManager.LiteDBConnectionString))
    {
    pCon.Open();
    string query = "select * from CloudAccess order by id desc";
    using (SQLiteCommand pComm = new SQLiteCommand(query, pCon))
    using (SQLiteDataReader pReader = pComm.ExecuteReader())
    {
    pWorks.Clear();
    while (pReader.Read())
    {
      string cD = pReader.GetValue(1).ToString();
      int cN = Convert.ToInt32(pReader.GetValue(2).ToString());
      string cT = pReader.GetValue(3).ToString();
      NotificationItem pEvents = CreateItem(cD, cN, cT);
      pWorks.Add(pEvents);
    }
    }
    }
    }
    catch (Exception exception)
    {
      Logger.LogException(exception);
    }
    return new ObservableCollection<NotificationItem>(from e in pWorks orderby e.Timestamp descending select e);
  }

  public ObservableCollection<NotificationItem> LoadItems()
  {
    try
    {
      ObservableCollection<NotificationItem> fInfo = new ObservableCollection<NotificationItem>();
      fInfo.Clear();
      using (SQLiteConnection con = new SQLiteConnection(Utility.Database.SQLiteDBManager.LiteDBConnectionString))
      {
      con.Open();
      string query = StringTable.rq(-586906052);
      using (SQLiteCommand comm = new SQLiteCommand(query, con))
      using (SQLiteDataReader reader = comm.ExecuteReader())
      {
      return fInfo;
      }
      }
    }
    catch (Exception e)
    {
      MessageBox.Show("Error in Write OR Read Operation : Cannot connect to Database", "Alert", MessageBoxButton.OK, MessageBoxImage.Error);
      Logger.LogException(e);
      return ReadItemsFromDatabase();
    }
  }
}

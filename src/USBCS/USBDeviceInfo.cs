using System;
using System.Collections.Generic;

namespace USBCS
{
  /// <summary>
  /// Hält Info zur einem USB-Device (serial, desc,...)
  /// </summary>
  public class UsbDeviceInfo : IComparable
  {
    /// <summary>
    /// zuletzt vergebene Endnummer je Beschreibung
    /// </summary>
    private static Dictionary<string, int> m_descriptionIdMap;

    /// <summary>
    /// Endnummer je Device
    /// </summary>
    private static Dictionary<UsbDeviceInfo, int> m_deviceMap;

    /// <summary>
    /// Endnummer
    /// </summary>
    private static int m_uniqueDeviceNumber;
    /// <summary>
    /// Ermittelt die nächstfolgende Endnummer
    /// </summary>
    /// <returns></returns>
    private static int GetUniqueDeviceNumber()    
    {
      return m_uniqueDeviceNumber ++;
    }

    /// <summary>
    /// Seriennummer
    /// </summary>
    public string Serial
    {
      get;
      private set;
    }

    /// <summary>
    /// Beschreibung
    /// </summary>
    public string Description
    {
      get;
      private set;
    }

    /// <summary>
    /// Endnummer
    /// </summary>
    public int Id
    {
      get;
      private set;
    }

    /// <summary>
    /// ein beliebiges Informationsobjekt zum USB-Device
    /// </summary>
    public object Information
    {      
      get;
      set;
    }      
    
    /// <summary>
    /// statischer Konstruktor
    /// </summary>
    static UsbDeviceInfo()
    {
      m_uniqueDeviceNumber = 1;
      m_descriptionIdMap = new Dictionary<string, int>();
      m_deviceMap = new Dictionary<UsbDeviceInfo, int>();
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public UsbDeviceInfo(string _serial, string _desc)
    {
      Serial = _serial;
      Description = _desc;
      DetermineDeviceId();
    }

    /// <summary>
    /// Ermittelt die Endnummer zur Seriennummer, Beschreibung
    /// </summary>
    private void DetermineDeviceId()
    {
      // If the serial or description is null or empty, Id stays 0 and the device is not
      // registered.
      if (!String.IsNullOrEmpty(Serial) &&
          !String.IsNullOrEmpty(Description))
      {
        // The key uses Equals and GetHashCode on Serial and Description, so a new instance for a
        // device already seen gets the same Id.
        if (!m_deviceMap.ContainsKey(this))
        {
          if (!m_descriptionIdMap.ContainsKey(Description))
          {
            // Ids are counted per description: the first serial with a given description gets 1,
            // the next distinct serial gets 2, and ToString then shows "desc #2".
            m_descriptionIdMap[Description] = 1;
          }
          else
          {
            m_descriptionIdMap[Description]++;
          }          
          // Both maps are static and never cleared, so an Id stays fixed for the life of the
          // process.
          m_deviceMap[this] = m_descriptionIdMap[Description];
        }
        Id = m_deviceMap[this];        
        } 
    }

    /// <summary>
    /// IComparable-Interface
    /// </summary>
    public int CompareTo(object obj)
    {
      UsbDeviceInfo usb = obj as UsbDeviceInfo;      
      if (usb != null)
      {
        // Orders by serial, then description, with culture-sensitive string comparison.
        int compareValue = Serial.CompareTo(usb.Serial);
        if (compareValue != 0) return compareValue;

        compareValue = Description.CompareTo(usb.Description);
        if (compareValue != 0) return compareValue;
        
        return 0;
      }
      // Anything that is not a UsbDeviceInfo, null included, compares as -1, so Equals returns
      // false for it.
      return -1;
    }    

    /// <summary>
    /// Stringausgabe
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0} #{1}", Description, Id);
    }
        /// <summary>
    /// Equals
    /// </summary>
    public override bool Equals(object obj)
    {
      return CompareTo(obj) == 0;
    }

    /// <summary>
    /// HashCode
    /// </summary>
    public override int GetHashCode()
    {
      // Uses the same two fields as Equals, so equal devices hash alike, which the device map
      // depends on.
      return Description.GetHashCode() + Serial.GetHashCode();
    }

  }
}

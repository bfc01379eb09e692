/*
 * Decides whether the machine holds a valid license by gathering hardware identifiers and checking
 * each against a license code. Validate runs three steps in order. GetDeviceIDs fills the MAC
 * address lists and a CPU identifier read from the registry. GetDeviceIDsFromRegistry reads a
 * board number and source from another registry key and verifies them. GetDeviceIDsFromLicenseFile
 * uses a license file's text as the board number when the registry check has not passed. The steps
 * share state only through private fields, and bIsSuccess, set by VerifyCodes, carries the outcome
 * back to Validate.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using Utility;
using Utility.Enum;
using Utility.License;

public sealed class LicenseChecker
{
    /// <summary>
    /// Address list walked first by VerifyCodes and checked as the Ethernet identifier type.
    /// </summary>
    List<string> ethernetMacAddrs;
    List<string> wifiMacAddrs;
    /// <summary>
    /// Stays null when the registry key or value is missing, and VerifyCodes then passes null to
    /// the CPU check.
    /// </summary>
    string strCPUID;
    string boardNo;
    string boardSrc;
    /// <summary>
    /// Starts false; only VerifyCodes changes it, and Validate returns it.
    /// </summary>
    bool bIsSuccess;

    private List<string> getEthernetMacAddrs()
    {
        return ethernetMacAddrs;
    }

    private void setMacAddrs(List<string> addrs)
    {
        ethernetMacAddrs = addrs;
    }

    private List<string> getWifiMacAddrs()
    {
        return wifiMacAddrs;
    }

    private void setWifiMacAddrs(List<string> addrs)
    {
        wifiMacAddrs = addrs;
    }

    private string getCPUId()
    {
        return strCPUID;
    }

    private void setCPUId(string CPUId)
    {
        strCPUID = CPUId;
    }

    private string getBoardNo()
    {
        return boardNo;
    }

    private void setBoardNo(string val)
    {
        boardNo = val;
    }

    private string getBoardSrc()
    {
        return boardSrc;
    }

    private void setBoardSrc(string val)
    {
        boardSrc = val;
    }

    private bool getIsSuccess()
    {
        return bIsSuccess;
    }

    private void setIsSuccess(bool isSuccess)
    {
        bIsSuccess = isSuccess;
    }
    /// <summary>
    /// The lists and CPU id must be filled before either verification runs, and the file step skips
    /// itself once the registry step succeeded. An exception in GetDeviceIDs stops the later steps,
    /// so the result stays false.
    /// </summary>
    public bool Validate()
    {
        try
        {
            GetDeviceIDs();
            GetDeviceIDsFromRegistry();
            GetDeviceIDsFromLicenseFile();
        }
        catch (Exception)
        {

        }

        return getIsSuccess();
    }

    private void GetDeviceIDs()
    {
        // Build Physic Address of network devices lists
        NetworkInterface[] nicArr = NetworkInterface.GetAllNetworkInterfaces();
        // Loopback and tunnel adapters are dropped. Wireless adapters are then split off, and
        // every remaining adapter type falls into the other list.
        IEnumerable<NetworkInterface> availableNetworks = nicArr.Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback && x.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
        List<NetworkInterface> lstWirelessCards = availableNetworks.Where(x => x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).ToList();
        List<NetworkInterface> lstEthernetCards = availableNetworks.Except(lstWirelessCards).ToList();
        // Utils.GetMacAddress turns each adapter list into the address strings that VerifyCodes
        // iterates.
        setMacAddrs(Utils.GetMacAddress(lstWirelessCards));
        setWifiMacAddrs(Utils.GetMacAddress(lstEthernetCards));

        // getting CPU id from registry
        RegistryKey hklm = Registry.LocalMachine;
        RegistryKey hkwinnt = hklm.OpenSubKey(StringResolver.GetString(-607850796));
        using (hkwinnt)
        {
            if (hkwinnt != null)
            {
                object cpuIdData = hkwinnt.GetValue(StringResolver.GetString(-607850764));
                if (cpuIdData != null)
                {
                    setCPUId(cpuIdData.ToString());
                }
                hkwinnt.Close();
            }
        }
    }

    private void GetDeviceIDsFromRegistry()
    {
        try
        {
            RegistryKey hklm32 = Registry.LocalMachine;
            // Only a non-empty board id starts verification. The optional source is stored first
            // so VerifyCodes can pass it to the verifier.
            RegistryKey hkz = hklm32.OpenSubKey(StringResolver.GetString(-607850753));
            using (hkz)
            {
                if (hkz != null)
                {
                    object boardId = hkz.GetValue(StringResolver.GetString(-607850849));
                    object source = hkz.GetValue(StringResolver.GetString(-607850836));

                    string wifiMacId = hkz.GetValue(StringResolver.GetString(-607850829)).ToString();
                    if (source != null)
                    {
                        setBoardSrc(source.ToString());
                    }

                    if (boardId != null && boardId.ToString() != string.Empty)
                    {
                        setBoardNo(boardId.ToString());
                        VerifyCodes();
                    }
                    hkz.Close();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private void GetDeviceIDsFromLicenseFile()
    {
        // Runs only when no earlier check passed. The whole file text becomes the board number,
        // and verification happens only if the registry key opens, with write access requested.
        if (!getIsSuccess() && File.Exists(StringResolver.GetString(-607850936)))
        {
            string data = File.ReadAllText(StringResolver.GetString(-607850936));
            if (!string.IsNullOrWhiteSpace(data))
            {
                try
                {
                    RegistryKey hklm32 = Registry.LocalMachine;
                    RegistryKey hkz = hklm32.OpenSubKey(StringResolver.GetString(-607850753), true);
                    using (hkz)
                    {
                        if (hkz != null)
                        {
                            setBoardNo(data);
                            VerifyCodes();
                            hkz.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    private void VerifyCodes()
    {
        // Identifiers are tried in a fixed priority and stop at the first success. Example: with
        // two Ethernet-list addresses where the second verifies, this loop makes two calls and the
        // Wi-Fi and CPU checks are skipped.
        for (int i = 0; i < getEthernetMacAddrs().Count; i++)
        {
            string ethernetMacAddress = getEthernetMacAddrs()[i];
            if (VerifyLicenseCode(ethernetMacAddress, DeviceIDType.Ethernet))
            {
                setIsSuccess(true);
                break;
            }
        }

        if (!getIsSuccess())
        {
            for (int j = 0; j < getWifiMacAddrs().Count; j++)
            {
                string wifiMacAddress = getWifiMacAddrs()[j];
                if (VerifyLicenseCode(wifiMacAddress, DeviceIDType.Wifi))
                {
                    setIsSuccess(true);
                    break;
                }
            }
        }

        if (!getIsSuccess())
        {
            // Here the CPU result overwrites the flag, so it is the final answer when both MAC
            // loops fail.
            var result = VerifyLicenseCode(getCPUId(), DeviceIDType.Cpu);
            setIsSuccess(result);
        }
    }

    private bool VerifyLicenseCode(string id, DeviceIDType deviceIDType)
    {
        string ethernetMacAddress = string.Empty;
        string wifiMacAddress = string.Empty;
        string cpuId = string.Empty;
        // Exactly one of the three slots receives the id and the others stay empty, so each
        // verifier call judges a single hardware identifier together with the board number and
        // source.
        switch (deviceIDType)
        {
            case DeviceIDType.Ethernet:
                ethernetMacAddress = id;
                break;
            case DeviceIDType.Wifi:
                wifiMacAddress = id;
                break;
            case DeviceIDType.Cpu:
                cpuId = id;
                break;
        }

        bool isLicenseValid; KeyInfo keyInfo = null; bool wrongVersion = false;
        isLicenseValid = Verifier.IsLicenseValid(getBoardNo(), getBoardSrc(), ethernetMacAddress, wifiMacAddress, cpuId, out wrongVersion, out keyInfo);
        // On a version mismatch the verifier's answer is replaced by the grace-period check on the
        // key info it returned.
        if (wrongVersion)
        {
            isLicenseValid = Verifier.IsLicenseValidInGracePeriod(keyInfo);
        }

        return isLicenseValid;
    }
}

/*
 * Decides whether the browser may navigate to a URI, using the allowed and blocked website lists
 * loaded through SureFox.Code.Settings. IsUrlAllowed lets about:blank, javascript: and data: URLs
 * through. Otherwise, a non-empty blocked list decides on its own through IsOutsideBlockedList,
 * and the allowed list is ignored. Only when the blocked list is null or empty is the allowed list
 * searched for a match. With both lists empty, or after a logged exception inside the try block,
 * the answer is false.
 */
using System;
using System.Collections.ObjectModel;
using Utility;
using Utility.Model;

public sealed class UrlFilter
{
    private SureFox.Code.Settings settingsLoader;
    public UrlFilter(bool showBlockingUI)
    {
        // showBlockingUI is passed straight to the settings loader.
        settingsLoader = new SureFox.Code.Settings(showBlockingUI);
    }

    public bool IsUrlAllowed(Uri uri)
    {
        bool returnValue = false;

        var url = uri.ToString();
        ObservableCollection<WebsiteSettingsModel> webList = settingsLoader.GetAllowedWebsites(false);
        ObservableCollection<BlockedUrlSettingsModel> blockedList = settingsLoader.GetBlockedWebsites();

        var hostNameEntered = uri.Host;
        try
        {
            if (url.Equals(@"about:blank") || url.StartsWith(@"javascript:") || url.StartsWith(@"data:"))
            {
                return true;
            }

            if (blockedList != null && blockedList.Count != 0 && settingsLoader != null)
            {
                returnValue = IsOutsideBlockedList(uri);
            }
            else if (webList != null && webList.Count != 0 && settingsLoader != null)
            {
                foreach (var websiteItem in webList)
                {
                    string wURL = Utils.GetURL(websiteItem.URL, websiteItem.Type);

                    // For file URIs only the path comparison applies. A mismatch moves on to the
                    // next entry and never reaches the host rules.
                    if (uri.IsFile)
                    {
                        var localfileName = uri.LocalPath;
                        if (!wURL.Replace("file:///", string.Empty).Equals(localfileName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        returnValue = true;
                        break;
                    }

                    if (!string.IsNullOrWhiteSpace(wURL) && !string.IsNullOrWhiteSpace(url))
                    {
                        url = url.TrimEnd('/');
                        Uri webSiteuri;
                        if (Uri.TryCreate(wURL, UriKind.RelativeOrAbsolute, out webSiteuri))
                        {
                            var webSiteHost = webSiteuri.Host;
                            var webSiteHostWithoutW3 = webSiteuri.Host;
                            if (webSiteHost.StartsWith("www."))
                            {
                                webSiteHost = webSiteHost.Substring("www.".Length);
                            }

                            if (websiteItem.AllowOnlyThis)
                            {
                                url = url.Replace("https://", string.Empty);
                                url = url.Replace("http://", string.Empty);
                                url = url.Replace("www.", string.Empty);
                                wURL = wURL.Replace("https://", string.Empty);
                                wURL = wURL.Replace("http://", string.Empty);
                                wURL = wURL.Replace("www.", string.Empty);
                                if (!url.Equals(wURL))
                                {
                                    continue;
                                }

                                returnValue = true;
                                break;
                            }

                            if (websiteItem.AllowSubDomains)
                            {
                                if (string.IsNullOrWhiteSpace(hostNameEntered) || string.IsNullOrWhiteSpace(webSiteHost) ||
                                    !(hostNameEntered.Equals(webSiteHost, StringComparison.InvariantCultureIgnoreCase) || hostNameEntered.EndsWith("." + webSiteHost, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    continue;
                                }

                                returnValue = true;
                                break;
                            }

                            if (!string.IsNullOrWhiteSpace(hostNameEntered) && !string.IsNullOrWhiteSpace(webSiteHostWithoutW3) &&
                                webSiteHostWithoutW3.Equals(hostNameEntered, StringComparison.InvariantCultureIgnoreCase))
                            {
                                returnValue = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SureFox.Code.Logger.Logger.LogException(ex);
        }

        return returnValue;
    }

    /// <summary>
    /// Returns false at the first blocked entry that equals the file path or whose host equals the
    /// navigated host or is a parent domain of it. Returns true when nothing matches. There is no
    /// exact-URL rule, so blocking always covers the whole host. Example: a blocked entry with host
    /// ads.example.com blocks x.ads.example.com but not example.com.
    /// </summary>
    public bool IsOutsideBlockedList(Uri uri)
    {
        bool returnValue = true;
        var url = uri.ToString();
        ObservableCollection<BlockedUrlSettingsModel> blockedList = settingsLoader.GetBlockedWebsites();

        var hostNameEntered = uri.Host;
        foreach (var blockedURL in blockedList)
        {
            var bURL = Utils.GetURL(blockedURL.URL, blockedURL.Type);

            if (uri.IsFile)
            {
                var fileName = uri.LocalPath;
                if (!bURL.Replace("file:///", string.Empty).Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                returnValue = false;
                break;
            }

            if (!string.IsNullOrWhiteSpace(bURL) && !string.IsNullOrWhiteSpace(url))
            {
                url = url.TrimEnd('/');
                Uri blockedSiteuri;
                if (Uri.TryCreate(bURL, UriKind.RelativeOrAbsolute, out blockedSiteuri))
                {
                    var websiteHost = blockedSiteuri.Host;
                    if (websiteHost.StartsWith("www."))
                    {
                        websiteHost = websiteHost.Substring("www.".Length);
                    }

                    if (!string.IsNullOrWhiteSpace(hostNameEntered) && !string.IsNullOrWhiteSpace(websiteHost) &&
                        (hostNameEntered.Equals(websiteHost, StringComparison.InvariantCultureIgnoreCase) || hostNameEntered.EndsWith("." + websiteHost, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        returnValue = false;
                        break;
                    }
                }
            }
        }

        return returnValue;
    }
}

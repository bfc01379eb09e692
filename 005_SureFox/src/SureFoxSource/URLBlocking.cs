/*
 * Decides whether the browser may navigate to a URL. A few internal schemes always pass. If any
 * blocked websites are configured, UrlFilter alone decides; otherwise the URL must match one
 * allowed website. Each allowed entry is matched in one of three ways: whole URL text when
 * AllowOnlyThis is set, host or subdomain when AllowSubDomains is set, and exact host otherwise.
 * File URLs are compared by local path. Exceptions raised during matching are logged, and the URL
 * is refused.
 */
using Microsoft.Win32;
using SureFox.Code.Logger;
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Utility.Model;
using Utility;

namespace SureFox.Code
{
    /// <summary>
    /// This class perform Url blocking.
    /// </summary>
    public class URLBlocking
    {
        /// <summary>
        /// Settings rereads the file on each call, so edits take effect without rebuilding this
        /// object.
        /// </summary>
        private Settings Settings;
        private UrlFilter urlFilter;

        public URLBlocking(bool isLicensed)
        {
            Settings = new Settings(isLicensed);
            urlFilter = new UrlFilter(isLicensed);
        }

        /// <summary>
        /// Is URL allowed.
        /// </summary>
        /// <param name="url">Url</param>
        /// <returns>true,if allowed.</returns>
        public bool IsAllowed(Uri url)
        {
            bool result = false;
            // These lines sit outside the try block, so an exception from them reaches the caller
            // instead of the log.
            string sUrl = url.ToString();
            // visible defaults to false, so hidden entries are still matched and stay reachable.
            ObservableCollection<WebsiteSettingsModel> allowedWebsites = Settings.GetAllowedWebsites();
            string host = url.Host;
            try
            {
                //We won't block blank url.
                if (sUrl.Equals("about:blank"))
                {
                    return true;
                }
                //For HTML Fragments.
                if (sUrl.StartsWith("javascript:"))
                {
                    return true;
                }
                //Res open in own IE
                if (sUrl.StartsWith("res://ieframe.dll"))
                {
                    return true;
                }
                //With blocked websites, the newer browser's rule (UrlFilter): every site but the blocked ones.
                if (Settings.GetBlockedWebsites()?.Count > 0)
                {
                    // When blocked sites exist, the allowed list is not consulted at all, even if
                    // it has entries.
                    return urlFilter.IsOutsideBlockedList(url);
                }
                // With neither allowed nor blocked sites, result stays false and every URL apart
                // from the exempt ones is refused.
                if (allowedWebsites != null && allowedWebsites.Count > 0 && Settings != null)
                {
                    foreach (WebsiteSettingsModel website in allowedWebsites)
                    {
                        string whiteListedURL = Utility.Utils.GetURL(website);

                        if (url.IsFile)
                        {
                            string fileLoc = url.LocalPath;
                            if (whiteListedURL.Replace("file:///", string.Empty).Equals(fileLoc, StringComparison.InvariantCultureIgnoreCase))
                            {
                                result = true;
                                break;
                            }
                        }

                        //validate url

                        else

                        {

                            if (!string.IsNullOrWhiteSpace(whiteListedURL) && !string.IsNullOrWhiteSpace(sUrl))
                            {
                                // Trailing slashes are removed from the requested URL before the
                                // text comparison.
                                sUrl = sUrl.TrimEnd('/');
                                Uri whiteListedURI;
                                if (Uri.TryCreate(whiteListedURL, UriKind.RelativeOrAbsolute, out whiteListedURI))
                                {
                                    string allowedHost = whiteListedURI.Host;
                                    string allowedHostOnly = whiteListedURI.Host;
                                    string www = "www.";
                                    if (allowedHost.StartsWith(www))
                                    {
                                        allowedHost = allowedHost.Substring(www.Length);
                                    }
                                    if (website.AllowOnlyThis)
                                    {
                                        sUrl = sUrl.Replace("http://", string.Empty);
                                        sUrl = sUrl.Replace("https://", string.Empty);
                                        sUrl = sUrl.Replace("www.", string.Empty);
                                        whiteListedURL = whiteListedURL.Replace("http://", string.Empty);
                                        whiteListedURL = whiteListedURL.Replace("https://", string.Empty);
                                        whiteListedURL = whiteListedURL.Replace("www.", string.Empty);
                                        if (!sUrl.Equals(whiteListedURL))
                                        {
                                            continue;
                                        }
                                        result = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (website.AllowSubDomains)
                                        {
                                            if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(allowedHost) || !(host.Equals(allowedHost, StringComparison.InvariantCultureIgnoreCase) || host.EndsWith("." + allowedHost, StringComparison.InvariantCultureIgnoreCase)))
                                            {
                                                continue;
                                            }
                                            result = true;
                                            break;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrWhiteSpace(host) && !string.IsNullOrWhiteSpace(allowedHostOnly) && allowedHostOnly.Equals(host, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                result = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.LogException(ex);
            }
            // The result is false unless some entry matched and ended the loop.
            return result;
        }
    }
}

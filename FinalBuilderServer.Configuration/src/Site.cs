/*
 * Identifies a web site by numeric index and display name, with value equality over both. Equals
 * and GetHashCode use the same two fields, so equal Sites hash alike and can serve as dictionary
 * keys; a null name hashes as zero.
 */
using System;

namespace FinalBuilderServer.Configuration
{
    public class Site
    {
        private int _siteIndex;
        private string _siteName;

        public Site(int siteIndex, string siteName)
        {
            _siteIndex = siteIndex;
            _siteName = siteName;
        }

        public int SiteIndex
        {
            get { return _siteIndex; }
            set { _siteIndex = value; }
        }

        public string SiteName
        {
            get { return _siteName; }
            set { _siteName = value; }
        }

        public override bool Equals(object obj)
        {
            Site site = obj as Site;

            return site != null && SiteIndex == site.SiteIndex && String.Equals(SiteName, site.SiteName);
        }

        public override int GetHashCode()
        {

            return this.SiteIndex.GetHashCode() ^ (this.SiteName == null ? 0 : this.SiteName.GetHashCode());
        }
    }
}

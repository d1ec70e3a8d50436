/*
 * Builds and shows a modal About window entirely in code, lays it out by hand from measured label
 * sizes, and adds links that query the content API or open web pages. Show creates every control
 * and fills its text from the manager's string dictionary. It then stacks the controls top to
 * bottom, so each Top depends on the control above, and finally sizes the white section and the
 * window to fit. The update and webpage links go through TryGetContentInfo, which turns a failed
 * request into a warning box and null. ButtonClick_NewVersion then compares versions to choose a
 * message and to decide whether to offer opening the page.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ToolSet.ColorPicker.TorroLor.Common.Enums;
using TorroLor.Common.Helpers;
using TorroLor.Common.Models;

namespace TorroLor.Common
{
    /// <summary>
    /// Stateless, so every call to Show builds a fresh window and nothing carries over between
    /// openings.
    /// </summary>
    internal static class AboutDialog
    {
        /// <summary>
        /// Texts must be set before the layout code runs, because AutoSize labels report their
        /// final Width and Height only after their Text is assigned, and every Location below is
        /// derived from those sizes.
        /// </summary>
        public static void Show(IWin32Window owner, GenericManager manager)
        {
            Panel topSection = new Panel();

            Label titleLabel = new Label();
            Label versionLabel = new Label();
            LinkLabel newVersionButton = new LinkLabel();
            LinkLabel openWebpageButton = new LinkLabel();
            Label devsLabel = new Label();
            Label copyrightLabel = new Label();
            LinkLabel pageLabel = new LinkLabel();
            PictureBox appIcon = new PictureBox();
            PictureBox logo = new PictureBox();

            Button OKButton = new Button();
            OKButton.TabIndex = 0;

            topSection.BackColor = Color.White;

            // The OK button is both the accept and the cancel button, so Enter and Escape trigger
            // its Click just like a mouse click.
            Form aboutsWindow = new Form()
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,

                Text = manager.Strings["mgrAbout"],

                AcceptButton = OKButton,
                CancelButton = OKButton,
            };

            aboutsWindow.Controls.AddRange(
                new Control[] { topSection, OKButton });

            topSection.Controls.AddRange(
                new Control[] { titleLabel, versionLabel, appIcon, newVersionButton, openWebpageButton, devsLabel, copyrightLabel, pageLabel, logo });

            // Only the title gets a larger size; it keeps the form's font family so it matches the
            // other labels.
            titleLabel.Font = new Font(aboutsWindow.Font.FontFamily, 14f);

            titleLabel.AutoSize = true;
            versionLabel.AutoSize = true;
            newVersionButton.AutoSize = true;
            openWebpageButton.AutoSize = true;
            devsLabel.AutoSize = true;
            copyrightLabel.AutoSize = true;
            pageLabel.AutoSize = true;

            newVersionButton.LinkBehavior = LinkBehavior.HoverUnderline;
            openWebpageButton.LinkBehavior = LinkBehavior.HoverUnderline;
            pageLabel.LinkBehavior = LinkBehavior.HoverUnderline;

            titleLabel.Text = manager.Strings["gAppTitle"];
            versionLabel.Text = manager.Strings.Get("mgrAboutVersion", GetVersionText());
            newVersionButton.Text = manager.Strings["mgrAboutNewVersion"];
            openWebpageButton.Text = manager.Strings["mgrAboutAppWebpage"];
            // Each developer name is formatted for the current language (Hungarian puts the last
            // name first) and the names are joined with commas.
            devsLabel.Text = string.Join(", ", manager.Developers.Select(n => n.ToString(manager.Strings.LanguageCode)));
            copyrightLabel.Text = string.Format("Example Soft © {0}", manager.AppReleaseYear);
            pageLabel.Text = "http://www.examplesoft.example/";
            OKButton.Text = "OK";

            // Width is at least 300 and grows with the title plus 72 pixels of margin; the
            // developer line can raise it to at most 400, since longer lists wrap inside
            // devsLabel.MaximumSize. Example: title 250 and developers 380 give max(max(300, 322),
            // min(400, 452)) = max(322, 400) = 400.
            int WIDTH = Math.Max(Math.Max(300, titleLabel.Width + 72), Math.Min(400, devsLabel.Width + 72)); // min(300 < .. < 400)

            // Header items are centred in the band to the right of the 48-pixel icon at x=8, with
            // 8 pixels of right margin; for WIDTH 400 the band is 400 - 64 - 8 = 328 wide.
            int header_LEFT = 64;
            int header_WIDTH = WIDTH - header_LEFT - 8;

            // Widths must be final now because AddHorizontalLine reads ClientSize.Width; the
            // heights of 10 are temporary and are replaced once the last control is placed.
            aboutsWindow.ClientSize = new Size(WIDTH, 10);
            topSection.ClientSize = new Size(WIDTH, 10);

            // Caps the developer line at the band width, so a long list wraps onto more lines
            // instead of widening the window.
            devsLabel.MaximumSize = new Size(header_WIDTH, 1000);

            appIcon.Image = new Icon(manager.AppIcon, 48, 48).ToBitmap();
            appIcon.Size = new Size(48, 48); // workaround to fix 'wrong' center alignment
            // GetBitmap returns null when the resource is missing, which leaves this box without
            // an image.
            logo.Image = ResourceHelper.GetBitmap("vb_logo_4_48.png");
            logo.Size = new Size(48, 48);

            // Each item sits at x = 64 + (bandWidth - itemWidth) / 2 and just below the previous
            // item; for example, a 120-pixel title in a 328-pixel band lands at 64 + 104 = 168.
            titleLabel.Location = new Point(header_LEFT + (header_WIDTH - titleLabel.Width) / 2, 8);
            versionLabel.Location = new Point(header_LEFT + (header_WIDTH - versionLabel.Width) / 2, titleLabel.Top + titleLabel.Height + 4);
            newVersionButton.Location = new Point(header_LEFT + (header_WIDTH - newVersionButton.Width) / 2, versionLabel.Top + versionLabel.Height + 12);
            openWebpageButton.Location = new Point(header_LEFT + (header_WIDTH - openWebpageButton.Width) / 2, newVersionButton.Top + newVersionButton.Height + 8);
            appIcon.Location = new Point(8, 10);

            // The separator sits 10 pixels below the webpage link, and the developer block starts
            // 18 pixels below that link, which leaves room for the 2-pixel line.
            AddHorizontalLine(topSection, openWebpageButton.Top + openWebpageButton.Height + 10);

            devsLabel.Location = new Point(header_LEFT + (header_WIDTH - devsLabel.Width) / 2, openWebpageButton.Top + openWebpageButton.Height + 18);
            copyrightLabel.Location = new Point(header_LEFT + (header_WIDTH - copyrightLabel.Width) / 2, devsLabel.Top + devsLabel.Height + 4);
            pageLabel.Location = new Point(header_LEFT + (header_WIDTH - pageLabel.Width) / 2, copyrightLabel.Top + copyrightLabel.Height + 4);
            // The logo lines up with the developer block rather than the header, so it appears
            // below the separator.
            logo.Location = new Point(8, devsLabel.Top + 2);

            // The white section now ends 10 pixels below the last link; its Height must be final
            // here because the second separator and the OK button are both placed from it.
            topSection.ClientSize = new Size(topSection.ClientSize.Width, pageLabel.Top + pageLabel.Height + 10);

            // This line is added to the window itself and marks the edge between the white section
            // and the button area.
            AddHorizontalLine(aboutsWindow, topSection.Height);

            OKButton.Size = new Size(80, 26);
            // Right-aligned with a 10-pixel margin; the window height is then extended to end 8
            // pixels below the button.
            OKButton.Location = new Point(aboutsWindow.ClientSize.Width - OKButton.Width - 10, topSection.Height + 10);

            aboutsWindow.ClientSize = new Size(aboutsWindow.ClientSize.Width, OKButton.Top + OKButton.Height + 8);

            // The handlers capture manager, so network lookups happen only when a link is clicked,
            // not while the window opens.
            newVersionButton.Click += (s, args) => ButtonClick_NewVersion(manager);
            openWebpageButton.Click += (s, args) => ButtonClick_StorePage(manager);
            pageLabel.Click += (s, args) => ButtonClick_VisitDeveloperSite();
            OKButton.Click += (s, args) => aboutsWindow.Dispose();

            // ShowDialog blocks until the window closes, so Show returns only after the user
            // dismisses the dialog.
            aboutsWindow.ShowDialog(owner);
            aboutsWindow.Dispose();
        }

        /// <summary>
        /// Returns null after showing a warning when the request or its validation throws; the
        /// exception message is inserted into the localized connection-error text, and every caller
        /// must check for null.
        /// </summary>
        private static ApiContent TryGetContentInfo(GenericManager manager)
        {
            try
            {
                return manager.GetContentInfo();
            }
            catch (ContentApiFormatException ex)
            {
                MessageBox.Show(
                    manager.Strings.Get("mgrAboutConnectionError", ex.Message), manager.Strings["mgrAboutNewVersion"],
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    manager.Strings.Get("mgrAboutConnectionError", ex.Message), manager.Strings["mgrAboutNewVersion"],
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return null;
        }

        private static void ButtonClick_NewVersion(GenericManager manager)
        {
            ApiContent contentInfo = TryGetContentInfo(manager);

            if (contentInfo == null)
            {
                return;
            }

            // The result is also used to build the message key; for example,
            // VersionStatus.Outdated selects mgrAboutVerOutdated.
            VersionStatus versionStatus = GenericManager.CompareVersionWithLocal(contentInfo.File.Version.ToVersion());

            switch (versionStatus)
            {
                // Newer and UpToDate only inform the user, any other status exits silently, and
                // only Outdated continues to the Yes/No prompt.
                case VersionStatus.Newer:
                case VersionStatus.UpToDate:
                    MessageBox.Show(
                        manager.Strings["mgrAboutVer" + versionStatus],
                        manager.Strings["mgrAboutNewVersion"],
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                case VersionStatus.Outdated:
                    break;
                default:
                    return;
            }

            if (MessageBox.Show(
                manager.Strings["mgrAboutVer" + versionStatus],
                manager.Strings["mgrAboutNewVersion"],
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                // The server's page link is appended to the domain, so it is treated as a path
                // relative to that site.
                Process.Start(GenericManager.Domain + contentInfo.PageLink);
            }
        }

        private static void ButtonClick_StorePage(GenericManager manager)
        {
            ApiContent contentInfo = TryGetContentInfo(manager);

            if (contentInfo == null)
            {
                return;
            }

            // The content info is fetched only to learn PageLink, so this link also needs a
            // working connection and a valid response.
            Process.Start(GenericManager.Domain + contentInfo.PageLink);
        }

        private static void ButtonClick_VisitDeveloperSite()
        {
            Process.Start(GenericManager.Domain);
        }

        /// <summary>
        /// Draws a 2-pixel sunken line at height y, one pixel wider than the target's client area.
        /// </summary>
        private static void AddHorizontalLine(Control target, int y)
        {
            target.Controls.Add(new Label
            {
                AutoSize = false,
                Text = "",
                BorderStyle = BorderStyle.Fixed3D,
                Left = 0,
                Top = y,
                Width = target.ClientSize.Width + 1,
                Height = 2,

                Parent = target
            });
        }

        private static string GetVersionText()
        {
            Version v = GenericManager.AssemblyVersion;

            string versionText = v.ToString();

            if (v.Major == 0)
            {
                versionText += " BETA";
            }

            return versionText;
        }
    }
}

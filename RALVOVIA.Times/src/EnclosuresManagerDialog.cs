/*
 * Shows a modal list of enclosures and lets the user play, download or cancel, copy, delete and
 * protect them. The list is an EnclosureManagerBook hosted in BookControl1, and every command
 * reads the current pick through SelectedMedia and does nothing when there is none. The main menu
 * and the list's context menu share click handlers, and each Popup handler sets the Download items
 * of both menus, so an enabled Download item always carries text from the latest popup.
 */
using System.Windows.Forms;
using System.IO;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	public partial class EnclosuresManagerDialog : Form
	{
		public EnclosuresManagerDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The using block disposes the form when the modal loop ends, so an instance can be shown
		/// only once; the book is built first so the list is filled when the dialog appears.
		/// </summary>
		public void ShowDialog( Form ownerForm )
		{
			using ( this )
			{
				Owner = ownerForm;

				RefreshBook();

				ShowDialog();
			}
		}

		/// <summary>
		/// Null when nothing is selected or the selected fragment is not an
		/// EnclosureManagerFragment; it is read from the book on each access, so it follows the
		/// current selection.
		/// </summary>
		private FileSystemBaseEnclosure SelectedMedia
		{
			get
			{
				EnclosureManagerFragment fragment = BookControl1.Book.SelectedFragment as EnclosureManagerFragment;

				FileSystemBaseEnclosure enc = fragment == null ? null : fragment.Enclosure;

				return enc;
			}
		}

		private void mnuActivate_Click( object sender, System.EventArgs e )
		{
			if ( SelectedMedia == null )
				return;

			SelectedMedia.Activate();
		}

		private void mniProtectUnprotect_Click( object sender, System.EventArgs e )
		{
			if ( SelectedMedia == null )
				return;

			// The new state is the inverse of the media's current state. Both menu items are set to
			// match it.
			mniProtectUnprotect.Checked = !SelectedMedia.Protected;
			mnicProtectUnprotect.Checked = mniProtectUnprotect.Checked;

			SelectedMedia.Protected = mniProtectUnprotect.Checked;
			SelectedMedia.Update();

			// Protected media cannot be deleted, the same rule both popups apply.
			mniDelete.Enabled = !SelectedMedia.Protected;
			mnicDelete.Enabled = !SelectedMedia.Protected;

			BookControl1.Book.SelectedFragment.Invalidate();
		}

		private void mniCopy_Click( object sender, System.EventArgs e )
		{
			if ( SelectedMedia == null )
				return;

			// The dialog is pre-filled with only the source extension, for example ".mp3".
			using ( SaveFileDialog dlg = new SaveFileDialog() )
			{
				dlg.FileName = Path.GetExtension( SelectedMedia.FileName );

				if ( dlg.ShowDialog() == DialogResult.OK )
				{
					string fileName = dlg.FileName;

					// A name without an extension loses a trailing dot and gets the source
					// extension. For example, "talk." becomes "talk.mp3".
					if ( Path.GetExtension( dlg.FileName ) == string.Empty )
						fileName = ( fileName.EndsWith( "." ) ? fileName.Substring( 0, fileName.Length - 1 ) : fileName ) + Path.GetExtension( SelectedMedia.FileName );

					// This overload of File.Copy overwrites an existing target.
					File.Copy( SelectedMedia.FileName, fileName, true );
				}
			}
		}

		private void mniDelete_Click( object sender, System.EventArgs e )
		{
			if ( SelectedMedia == null )
				return;

			// Deletion needs a Yes, after which a new book is built so the removed item leaves the
			// list.
			if ( MessageBox.Show( Resources.WantToDelEnc, Resources.DelEnclosureTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
			{
				SelectedMedia.Delete();

				RefreshBook();
			}
		}

		private void mniDownload_Click( object sender, System.EventArgs e )
		{
			if ( SelectedMedia == null )
				return;

			// The main item's text decides the mode even when the context item was clicked; both
			// popups write the same text to both items, so they agree.
			if ( mniDownload.Text == Resources.CancelDownload )
			{
				// Cancelling aborts this enclosure in the pool, clears its progress and redraws
				// the whole book.
				NewsSession.ThreadPoolFilesDownload.Abort( SelectedMedia );
				( (EnclosureManagerBook)BookControl1.Book ).ResetDownloadProgressForSelectedMedia();
				BookControl1.Book.Invalidate();
			}
			else
				NewsSession.ThreadPoolFilesDownload.AddToTop( SelectedMedia );
		}

		/// <summary>
		/// Replaces the book rather than rebuilding it, which drops the current selection.
		/// </summary>
		private void RefreshBook()
		{
			mBook = new EnclosureManagerBook();
			BookControl1.Book = mBook;
		}

		private EnclosureManagerBook mBook;

		private void mniShowDownloadedOnly_Click( object sender, System.EventArgs e )
		{
			// The filter is a global option, so it outlasts this dialog; the context item's check
			// mark is set by its own popup.
			Options.MediaManagerShowDownloadedOnly = !Options.MediaManagerShowDownloadedOnly;

			mniShowDownloadedOnly.Checked = Options.MediaManagerShowDownloadedOnly;

			BookControl1.Book.Rebuild();
		}

		/// <summary>
		/// Activate and Copy need downloaded media and Delete needs unprotected media. Missing or
		/// downloaded media disables Download; otherwise the pool's progress decides: -1 gives an
		/// enabled Download, 1 a disabled Download, and any other value, such as 0.4, an enabled
		/// Cancel.
		/// </summary>
		private void mnuMenu_Popup( object sender, System.EventArgs e )
		{
			FileSystemBaseEnclosure media = SelectedMedia;

			mniActivate.Enabled = ( media != null && media.OnlineStatus == DownloadedState.Downloaded );
			mniDelete.Enabled = ( media != null && !media.Protected );
			mniCopy.Enabled = ( media != null && media.OnlineStatus == DownloadedState.Downloaded );
			mniProtectUnprotect.Enabled = media != null;

			mniProtectUnprotect.Checked = media != null && media.Protected;

			mniShowDownloadedOnly.Checked = Options.MediaManagerShowDownloadedOnly;

			if ( media == null || media.OnlineStatus == DownloadedState.Downloaded )
			{
				mniDownload.Enabled = false;
				mnicDownload.Enabled = false;
				return;
			}

			float progress = NewsSession.ThreadPoolFilesDownload.GetEnclosureProgress( media.Id );

			if ( progress == -1 )
			{
				mniDownload.Enabled = true;
				mniDownload.Text = Resources.Download;
				mnicDownload.Enabled = true;
				mnicDownload.Text = Resources.Download;
			}
			else if ( progress == 1 )
			{
				mniDownload.Enabled = false;
				mniDownload.Text = Resources.Download;
				mnicDownload.Enabled = false;
				mnicDownload.Text = Resources.Download;
			}
			else
			{
				mniDownload.Enabled = true;
				mniDownload.Text = Resources.CancelDownload;
				mnicDownload.Enabled = true;
				mnicDownload.Text = Resources.CancelDownload;
			}
		}

		/// <summary>
		/// Mirrors mnuMenu_Popup for the context menu.
		/// </summary>
		private void listContextMenu_Popup( object sender, System.EventArgs e )
		{
			FileSystemBaseEnclosure media = SelectedMedia;

			mnicActivate.Enabled = ( media != null && media.OnlineStatus == DownloadedState.Downloaded );
			mnicDelete.Enabled = ( media != null && !media.Protected );
			mnicCopy.Enabled = ( media != null && media.OnlineStatus == DownloadedState.Downloaded );
			mnicProtectUnprotect.Enabled = media != null;

			mnicProtectUnprotect.Checked = ( media != null && media.Protected );

			mnicShowDownloadedOnly.Checked = Options.MediaManagerShowDownloadedOnly;

			if ( media == null || media.OnlineStatus == DownloadedState.Downloaded )
			{
				mnicDownload.Enabled = false;
				mniDownload.Enabled = false;
				return;
			}

			float progress = NewsSession.ThreadPoolFilesDownload.GetEnclosureProgress( media.Id );

			if ( progress == -1 )
			{
				mnicDownload.Enabled = true;
				mnicDownload.Text = Resources.Download;
				mniDownload.Enabled = true;
				mniDownload.Text = Resources.Download;
			}
			else if ( progress == 1 )
			{
				mnicDownload.Enabled = false;
				mnicDownload.Text = Resources.Download;
				mniDownload.Enabled = false;
				mniDownload.Text = Resources.Download;
			}
			else
			{
				mnicDownload.Enabled = true;
				mnicDownload.Text = Resources.CancelDownload;
				mniDownload.Enabled = true;
				mniDownload.Text = Resources.CancelDownload;
			}
		}

		/// <summary>
		/// Setting DialogResult ends the modal loop.
		/// </summary>
		private void mnuDone_Click( object sender, System.EventArgs e )
		{
			DialogResult = DialogResult.OK;
		}
	}
}

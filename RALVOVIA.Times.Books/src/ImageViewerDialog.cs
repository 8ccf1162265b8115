using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Shows a news picture on its own screen, fetched again from its URL (NewsImage's click).
	/// </summary>
	public class ImageViewerDialog : Form
	{
		private PictureBox pictureBox1;

		public ImageViewerDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageViewerDialog));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// ImageViewerDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pictureBox1);
			this.MinimizeBox = false;
			this.Name = "ImageViewerDialog";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Downloads the picture and shows it until the user closes the screen. A picture that cannot
		/// be fetched shows nothing.
		/// </summary>
		public static void ViewImage(Form owner, string imageUrl)
		{
			Image image = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				image = ImagesProcessorEngine.AcquireImage(imageUrl);
			}
			catch
			{
			}
			finally
			{
				Cursor.Current = null;
			}

			if (image == null)
				return;

			using (ImageViewerDialog dlg = new ImageViewerDialog())
			{
				dlg.pictureBox1.Image = image;
				dlg.ShowDialog(owner);
			}
			image.Dispose();
		}
	}
}

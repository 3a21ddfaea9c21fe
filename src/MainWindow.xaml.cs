/*
 * Pairs frames from two chosen video files, resizes each pair to the typed width and height, saves
 * them as matching numbered PNGs under high and low subfolders of the output folder, and shows
 * each pair as a preview. The Start button checks the paths and sizes, then MakeDataset reads
 * frames in a loop on the UI thread. The shared making flag keeps that loop running, and a second
 * button press clears it.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using OpenCvSharp;
using OpenCvSharp.Extensions;

namespace SRDataMaker {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : System.Windows.Window {
		/// <summary>
		/// True while MakeDataset's loop should keep reading; Button_Click clears it to stop a run.
		/// </summary>
		bool making;
		int ImgWidth;
		int ImgHeight;
		public MainWindow() {
			InitializeComponent();
			
			making = false;
		}
		private void HighPathSelect(object sender, RoutedEventArgs e) {
			var dialog = new Microsoft.Win32.OpenFileDialog ();
			var result = dialog.ShowDialog ();
			if (result == true) {
				high_path.Content = dialog.FileName;
			}
		}
		private void LowPathSelect(object sender, RoutedEventArgs e) {
			var dialog = new Microsoft.Win32.OpenFileDialog();
			var result = dialog.ShowDialog();
			if (result == true) {
				low_path.Content = dialog.FileName;
			}
		}
		private void OutputPathSelect(object sender, RoutedEventArgs e) {
			var dialog = new System.Windows.Forms.FolderBrowserDialog();
			if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				out_path.Content = dialog.SelectedPath;
		}
		private void Button_Click(object sender, RoutedEventArgs e) {
			// A press during a run only stops it and restores the label, skipping every check
			// below.
			if(making ==true) {
				making = false;
				playbtn.Content = "Start";
				return;
			}

			if(out_path.Content ==null || !Directory.Exists(out_path.Content.ToString())) {
				MessageBox.Show("Outpath Missing");
				return;
			}
			if(!File.Exists(high_path.Content?.ToString())) {
				MessageBox.Show("High_path Missing");
				return;
			}
			if(!File.Exists(low_path.Content?.ToString())) {
				MessageBox.Show("Low path Missing");
				return;
			}
			// TryParse writes straight into the fields MakeDataset uses for the bitmaps and the
			// resize target.
			if(int.TryParse(width.Text, out ImgWidth) == false || int.TryParse(height.Text, out ImgHeight) == false) {
				MessageBox.Show("Height, Width Fail");
				return;
			}

			playbtn.Content = "Stop";
			MakeDataset();

		}

		private void MakeDataset() {
			using var hCap = new VideoCapture(high_path.Content.ToString());
			using var lCap = new VideoCapture(low_path.Content.ToString());
			WriteableBitmap hWBmp = new WriteableBitmap(ImgWidth,ImgHeight,96,96, PixelFormats.Bgr24,null); 
			WriteableBitmap lWBmp = new WriteableBitmap(ImgWidth, ImgHeight, 96, 96, PixelFormats.Bgr24, null);
			int num = 0;
			string hp = out_path.Content.ToString()+"\\high";
			string lp= out_path.Content.ToString() + "\\low";
			if (!Directory.Exists(hp)) {
				Directory.CreateDirectory(hp);
			}else {
				// Numbering resumes after the files already in high, e.g. 40 files means the next
				// pair is saved as 40.png in both folders; files in low are not counted.
				num = Directory.GetFiles(hp).Length;
			}
			if (!Directory.Exists(lp)) {
				Directory.CreateDirectory(lp);
			}
			making = true;
			int beforeNum = num;
			while (making) {
				using var hFrame = new Mat();
				using var lFrame = new Mat();
				hCap.Read(hFrame);
				lCap.Read(lFrame);
				// The run ends as soon as either video runs out, so the shorter video sets the
				// pair count; num minus beforeNum counts only this run's pairs.
				if (hFrame.Empty() || lFrame.Empty()) {
					making = false;
					playbtn.Content = "Start";
					MessageBox.Show($"Done {num-beforeNum} maked");
					return;
				}
				Cv2.Resize(hFrame, hFrame, new OpenCvSharp.Size(ImgWidth,ImgHeight));
				Cv2.Resize(lFrame, lFrame, new OpenCvSharp.Size(ImgWidth,ImgHeight));

				// The preview bitmaps were created at the same size as the resize target, so each
				// frame fits.
				WriteableBitmapConverter.ToWriteableBitmap(hFrame, hWBmp);
				WriteableBitmapConverter.ToWriteableBitmap(lFrame, lWBmp);
				
				Cv2.ImWrite($"{hp}\\{num}.png", hFrame);
				Cv2.ImWrite($"{lp}\\{num}.png", lFrame);
				num++;

				High.Source = hWBmp;
				Low.Source = lWBmp;
				// Waits up to 10 ms before reading the next pair.
				Cv2.WaitKey(10);				
			}
		}
	}
}

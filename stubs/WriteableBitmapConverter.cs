// Stand-in for OpenCvSharp's WPF bitmap converter, which no served package holds.
using System.Windows;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.Extensions {
	public static class WriteableBitmapConverter {
		// The Mat is three-channel BGR at the bitmap's size, which matches a Bgr24 bitmap.
		public static void ToWriteableBitmap(Mat src, WriteableBitmap dst) {
			int stride = (int)src.Step();
			dst.WritePixels(new Int32Rect(0, 0, src.Width, src.Height), src.Data, stride * src.Height, stride);
		}
	}
}

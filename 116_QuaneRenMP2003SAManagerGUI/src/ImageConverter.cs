/*
 * Converts between byte arrays and Image objects. Every MemoryStream it creates is kept until
 * ReleaseAllResources disposes them all and starts a new list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace QuaneRen.MP2003.SAManager.GUI {
    public class ImageConverter {
        List<MemoryStream> streamList;

        public ImageConverter() {
            streamList = new List<MemoryStream>();
        }

        public Image BytesToImage(Byte[] buffer) {
            // GDI+ needs the source stream to stay open while the image is in use, so the stream
            // is kept here; the image should not be used after ReleaseAllResources.
            MemoryStream m = new MemoryStream(buffer);
            streamList.Add(m);
            return System.Drawing.Image.FromStream(m);
        }

        public Byte[] ImageToBytes(Image image) {
            MemoryStream m = new MemoryStream();
            // An in-memory bitmap has no encoder of its own, so it is written as PNG; every other
            // image keeps its own format.
            image.Save(m, image.RawFormat.Equals(ImageFormat.MemoryBmp) ? ImageFormat.Png : image.RawFormat);
            streamList.Add(m);
            return m.ToArray();
        }

        public void ReleaseAllResources() {
            foreach (MemoryStream m in streamList) {
                m.Dispose();
            }
            streamList = new List<MemoryStream>();
        }
    }
}

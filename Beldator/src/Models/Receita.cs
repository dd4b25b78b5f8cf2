/*
 * Prescription photo held three ways: an ImageSource for display, a Stream for upload, and a
 * string.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Beldator.Models
{
    public class Receita : IBaseModel
    {
        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
        public ImageSource Foto { get; set; }

        public Stream FotoStream { get; set; }

        public string FotoString { get; set; }
    }
}

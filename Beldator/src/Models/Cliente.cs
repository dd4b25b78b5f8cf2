/*
 * Customer record. Id is filled through SetID from the database key. Only Nome raises a change
 * notification, so bound views refresh on name edits alone.
 */
using System;
using Prism.Mvvm;

namespace Beldator.Models {
    public class Cliente : BindableBase, IBaseModel {
        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        /// <summary>
        /// Computed from the clock on every read, so it gives the current time and not a stored
        /// timestamp.
        /// </summary>
        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        string _nome;
        public string Nome { get { return _nome; }
            set { _nome = value;
                RaisePropertyChanged("Nome");
            } }

        public string Telefone { get; set; }

        public string Rua { get; set; }

        public string Cidade { get; set; }

        public string Complemento { get; set; }

        public string Numero { get; set; }
    }
}

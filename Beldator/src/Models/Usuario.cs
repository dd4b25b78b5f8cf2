/*
 * User profile with name, phone, email and push player ID. Id comes from SetID, and DataHora is
 * computed at each read.
 */
using System;
using Beldator.Services;

namespace Beldator.Models
{
    public class Usuario : IBaseModel
    {

        public Usuario() { }

        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        public string Nome { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string PlayerId { get; set; }
    }
}

/*
 * Contract to show a progress indicator with an optional title, and to hide it.
 */
using System;

namespace Beldator.Interfaces
{
    public interface IProgress
    {

        void Show(string title = "Carregando");

        void Hide();
    }
}

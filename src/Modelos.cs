/*
 * Plain data classes that ReembolsoDAO fills from rows and the pages fill from controls; the pages
 * set only the codes of a reembolso's Funcionario and TipoDespesa.
 */
using System;

namespace Sigee
{
    public class Funcionario
    {
        public int CodFunc { get; set; }
        public string NomeFunc { get; set; }
    }

    public class TipoDespesa
    {
        public int CodTipoDespesa { get; set; }
        public string NomeDespesa { get; set; }
    }

    public class ReembolsoDespesa
    {
        /// <summary>
        /// 0 until stored, which is what makes Salvar insert.
        /// </summary>
        public int CodReembolsoDespesa { get; set; }
        public Funcionario Funcionario { get; set; }
        public TipoDespesa TipoDespesa { get; set; }
        public double ValorDespesa { get; set; }
        public DateTime DtHrCadReembolsoDespesa { get; set; }
        // 0 or 1: the grid tests them against "0".
        public int FlagAutorizado { get; set; }
        public int Pago { get; set; }
    }
}

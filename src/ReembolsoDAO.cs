/*
 * Each public method pairs an SQL statement with its values and passes them to Consultar.
 * Consultar opens a new connection for the call, binds the values by position and turns each row
 * into an object with the given reader function. Listar and Obter share SelectReembolso and
 * LerReembolso, so the column order of one must match the indexes of the other.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Mono.Data.Sqlite;

namespace Sigee
{
    // Reads and writes the SQLite database of the "Sigee" connection string; values go as @p0, @p1...
    public class ReembolsoDAO
    {
        /// <summary>
        /// Columns 0 to 8 here are the indexes LerReembolso reads; the trailing space lets a WHERE
        /// clause be appended.
        /// </summary>
        private const string SelectReembolso =
            "SELECT r.CodReembolsoDespesa, r.ValorDespesa, r.DtHrCadReembolsoDespesa, r.FlagAutorizado, r.Pago, " +
            "f.CodFunc, f.NomeFunc, t.CodTipoDespesa, t.NomeDespesa FROM ReembolsoDespesa r " +
            "JOIN Funcionario f ON f.CodFunc = r.CodFunc " +
            "JOIN TipoDespesa t ON t.CodTipoDespesa = r.CodTipoDespesa ";

        /// <summary>
        /// The keyword is wrapped in %, so "an" becomes "%an%" and matches names containing it; an
        /// empty box gives "%%", which matches any non-null name.
        /// </summary>
        public List<ReembolsoDespesa> Listar(string palavraChave)
        {
            return Consultar(LerReembolso, SelectReembolso +
                "WHERE f.NomeFunc LIKE @p0 OR t.NomeDespesa LIKE @p0 ORDER BY r.CodReembolsoDespesa",
                "%" + palavraChave + "%");
        }

        public ReembolsoDespesa Obter(int codReembolsoDespesa)
        {
            // Indexing [0] throws when no row has that code.
            return Consultar(LerReembolso, SelectReembolso + "WHERE r.CodReembolsoDespesa = @p0", codReembolsoDespesa)[0];
        }

        public void Excluir(int codReembolsoDespesa)
        {
            Consultar<object>(null, "DELETE FROM ReembolsoDespesa WHERE CodReembolsoDespesa = @p0", codReembolsoDespesa);
        }

        // Without a code it inserts; with one it updates, keeping the date of registration.
        public void Salvar(ReembolsoDespesa reembolso)
        {
            // All seven values are bound in both cases; the date sits at @p5 and the code at @p6,
            // so the UPDATE skips @p5 and leaves the stored date as it was.
            Consultar<object>(null, reembolso.CodReembolsoDespesa == 0
                ? "INSERT INTO ReembolsoDespesa (CodFunc, CodTipoDespesa, ValorDespesa, FlagAutorizado, Pago, " +
                  "DtHrCadReembolsoDespesa) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)"
                : "UPDATE ReembolsoDespesa SET CodFunc = @p0, CodTipoDespesa = @p1, ValorDespesa = @p2, " +
                  "FlagAutorizado = @p3, Pago = @p4 WHERE CodReembolsoDespesa = @p6",
                reembolso.Funcionario.CodFunc, reembolso.TipoDespesa.CodTipoDespesa, reembolso.ValorDespesa,
                reembolso.FlagAutorizado, reembolso.Pago, reembolso.DtHrCadReembolsoDespesa, reembolso.CodReembolsoDespesa);
        }

        public List<Funcionario> ListarFuncionarios()
        {
            return Consultar(leitor => new Funcionario { CodFunc = leitor.GetInt32(0), NomeFunc = leitor.GetString(1) },
                "SELECT CodFunc, NomeFunc FROM Funcionario ORDER BY NomeFunc");
        }

        public List<TipoDespesa> ListarTiposDespesa()
        {
            return Consultar(leitor => new TipoDespesa { CodTipoDespesa = leitor.GetInt32(0), NomeDespesa = leitor.GetString(1) },
                "SELECT CodTipoDespesa, NomeDespesa FROM TipoDespesa ORDER BY NomeDespesa");
        }

        /// <summary>
        /// Reads by index in the column order of SelectReembolso.
        /// </summary>
        private static ReembolsoDespesa LerReembolso(SqliteDataReader leitor)
        {
            return new ReembolsoDespesa
            {
                CodReembolsoDespesa = leitor.GetInt32(0),
                ValorDespesa = leitor.GetDouble(1),
                DtHrCadReembolsoDespesa = leitor.GetDateTime(2),
                FlagAutorizado = leitor.GetInt32(3),
                Pago = leitor.GetInt32(4),
                Funcionario = new Funcionario { CodFunc = leitor.GetInt32(5), NomeFunc = leitor.GetString(6) },
                TipoDespesa = new TipoDespesa { CodTipoDespesa = leitor.GetInt32(7), NomeDespesa = leitor.GetString(8) }
            };
        }

        // Without a reader function, the statement is only executed.
        private static List<T> Consultar<T>(Func<SqliteDataReader, T> ler, string sql, params object[] valores)
        {
            List<T> lista = new List<T>();
            // Connection, command and reader are disposed at the end of each call.
            using (SqliteConnection conexao = new SqliteConnection(ConfigurationManager.ConnectionStrings["Sigee"].ConnectionString))
            using (SqliteCommand comando = new SqliteCommand(sql, conexao))
            {
                conexao.Open();
                // Names follow the position in valores: the first value is @p0, the second @p1.
                for (int i = 0; i < valores.Length; i++)
                {
                    comando.Parameters.AddWithValue("@p" + i, valores[i]);
                }
                // ExecuteReader also runs INSERT, UPDATE and DELETE; with ler null the loop stops
                // before reading any row.
                using (SqliteDataReader leitor = comando.ExecuteReader())
                {
                    while (ler != null && leitor.Read())
                    {
                        lista.Add(ler(leitor));
                    }
                }
            }
            return lista;
        }
    }
}

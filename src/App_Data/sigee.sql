CREATE TABLE Funcionario (CodFunc INTEGER PRIMARY KEY, NomeFunc TEXT NOT NULL);
CREATE TABLE TipoDespesa (CodTipoDespesa INTEGER PRIMARY KEY, NomeDespesa TEXT NOT NULL);
CREATE TABLE ReembolsoDespesa (
    CodReembolsoDespesa INTEGER PRIMARY KEY,
    CodFunc INTEGER NOT NULL REFERENCES Funcionario,
    CodTipoDespesa INTEGER NOT NULL REFERENCES TipoDespesa,
    ValorDespesa REAL NOT NULL,
    DtHrCadReembolsoDespesa DATETIME NOT NULL,
    FlagAutorizado INTEGER NOT NULL,
    Pago INTEGER NOT NULL
);
INSERT INTO Funcionario VALUES (1, 'Ana Souza'), (2, 'Bruno Lima'), (3, 'Carla Mendes');
INSERT INTO TipoDespesa VALUES (1, 'Alimentação'), (2, 'Transporte'), (3, 'Hospedagem');
INSERT INTO ReembolsoDespesa VALUES
    (1, 1, 1, 45.5, '2026-11-03 12:30:00', 1, 1),
    (2, 2, 2, 120, '2026-11-10 08:15:00', 1, 0),
    (3, 3, 3, 380.9, '2026-11-21 19:00:00', 0, 0);

-- Schema and seed data of the application-server stand-in (SQLite).
CREATE TABLE filiais (filial INTEGER PRIMARY KEY, cod_filial TEXT, nome TEXT);
CREATE TABLE transportadoras (transportadora INTEGER PRIMARY KEY, cod_transportadora TEXT, nome TEXT);
CREATE TABLE embarques (embarque INTEGER PRIMARY KEY, cod_embarque TEXT, transportadora INTEGER, placa_veiculo TEXT,
	data_embarque TEXT, status INTEGER, filial INTEGER, redespacho TEXT);
CREATE TABLE embarque_itens (embarque INTEGER, origem INTEGER, tipo_origem TEXT);
CREATE TABLE nf (cod_operacao INTEGER, tipo_operacao TEXT, nota TEXT, idnfe TEXT);
CREATE TABLE pedido_venda (pedidov INTEGER PRIMARY KEY, cod_pedidov TEXT);
CREATE TABLE produtos_eventos (cod_operacao INTEGER, tipo_operacao TEXT, pedido INTEGER, produto INTEGER);
CREATE TABLE volumes_evento (cod_operacao INTEGER, tipo_operacao TEXT, numero_objeto TEXT);
CREATE TABLE contadores (nome TEXT PRIMARY KEY, valor INTEGER);
CREATE TABLE produtos (produto INTEGER PRIMARY KEY, cod_produto TEXT, descricao1 TEXT, controla_lote TEXT, peso REAL);
CREATE TABLE cores (cor INTEGER PRIMARY KEY, cod_cor TEXT, descricao TEXT);
CREATE TABLE codigos_barras (barra TEXT, produto INTEGER, cor INTEGER, estampa INTEGER, tamanho TEXT, quantidade INTEGER);
CREATE TABLE local_estoque (produto INTEGER, cor INTEGER, estampa INTEGER, tamanho TEXT, lote TEXT, local TEXT);
CREATE TABLE estoques (produto INTEGER, cor INTEGER, estampa INTEGER, tamanho TEXT, lote TEXT, filial INTEGER, saldo INTEGER);
CREATE TABLE lotes (produto INTEGER, lote TEXT, data_fabricacao TEXT, data_validade TEXT);
CREATE TABLE inventarios (inventario INTEGER PRIMARY KEY, descricao TEXT, filial INTEGER, ajustado TEXT);
CREATE TABLE inventario_produtos (tipo TEXT, inventario INTEGER, documento TEXT, filial INTEGER, produto INTEGER,
	cor INTEGER, tamanho TEXT, estampa INTEGER, quantidade INTEGER, lote TEXT);
CREATE TABLE tipos_volume (tipo_volume INTEGER PRIMARY KEY, descricao TEXT);
CREATE TABLE prefaturamentos (prefaturamento INTEGER PRIMARY KEY, numero TEXT, filial INTEGER, pedidov INTEGER, data TEXT,
	cliente TEXT, tipo TEXT, conferencia TEXT, conferindo TEXT, conferido TEXT, userconferido TEXT, dataconferido TEXT);
CREATE TABLE prefaturamento_itens (prefaturamento INTEGER, produto INTEGER, item TEXT, cor INTEGER, estampa INTEGER,
	tamanho TEXT, quantidade INTEGER, quantidadenc INTEGER, conferido INTEGER);
CREATE TABLE prefaturamento_produtos (prefaturamento INTEGER, produto INTEGER, cor INTEGER, estampa INTEGER, tamanho TEXT,
	lote TEXT, item TEXT, quantidade INTEGER, quantidadenc TEXT, conferido TEXT, proporcao TEXT, qtde_prop TEXT,
	s_estampa TEXT, s_cor TEXT, s_tamanho TEXT, s_lote TEXT, entregue TEXT, s_produto TEXT, s_item TEXT);
CREATE TABLE prefaturamento_caixas (prefaturamento INTEGER, tipo_volume INTEGER, peso REAL);

INSERT INTO filiais VALUES (1, '001', 'Matriz'), (2, '002', 'Filial Sul');
INSERT INTO transportadoras VALUES (1, 'T01', 'Rapido Norte'), (2, 'T02', 'Correios');
INSERT INTO contadores VALUES ('COD_EMBARQUE', 1);
INSERT INTO embarques VALUES (1, '0000000001', 1, NULL, '01122026', 0, 1, 'F'),
	(2, '0000000002', 2, NULL, '02122026', 0, 1, 'F'),
	(3, '0000000003', 1, NULL, '01112026', 2, 1, 'F');
INSERT INTO nf VALUES (101, 'S', '000101', '35261200000000000000550010000000000000000101'),
	(102, 'S', '000102', '35261200000000000000550010000000000000000102'),
	(103, 'S', '000103', '35261200000000000000550010000000000000000103'),
	(104, 'S', '000104', '35261200000000000000550010000000000000000104'),
	(105, 'S', '000105', '35261200000000000000550010000000000000000105'),
	(106, 'S', '000106', '35261200000000000000550010000000000000000106');
INSERT INTO embarque_itens VALUES (1, 101, 'S'), (1, 102, 'S'), (2, 103, 'S'), (3, 106, 'S');
INSERT INTO pedido_venda VALUES (1, 'PV1001'), (2, 'PV1002'), (3, 'PV1003'), (4, 'PV1004'), (5, 'PV1005');
INSERT INTO produtos_eventos VALUES (101, 'S', 1, 10), (101, 'S', 2, 11), (102, 'S', 3, 10), (103, 'S', 4, 10),
	(104, 'S', 5, 11), (105, 'S', 5, 12), (106, 'S', 5, 10);
INSERT INTO volumes_evento VALUES (101, 'S', 'SA000000101BR'), (102, 'S', 'SA000000102BR'), (103, 'S', 'SA000000103BR'),
	(104, 'S', 'SA000000104BR'), (105, 'S', 'SA000000105BR');
INSERT INTO produtos VALUES (10, 'CAM01', 'Camiseta basica', 'F', 0.2), (11, 'CAL02', 'Calca jeans', 'F', 0.6),
	(12, 'VIT03', 'Vitamina C 500mg', 'T', 0.1);
INSERT INTO cores VALUES (0, '00', 'Sem cor'), (1, '01', 'Branco'), (2, '02', 'Azul');
INSERT INTO codigos_barras VALUES ('7890000000101', 10, 1, 0, 'M', 1), ('7890000000102', 10, 2, 0, 'G', 1),
	('7890000000201', 11, 2, 0, '42', 1), ('7890000000301', 12, 0, 0, 'UN', 1), ('7890000000103', 10, 1, 0, 'M', 2),
	('7890000000900', 11, 2, 0, '42', 1), ('7890000000900', 12, 0, 0, 'UN', 1);
INSERT INTO local_estoque VALUES (10, NULL, NULL, NULL, NULL, 'A-01-01'), (11, NULL, NULL, NULL, NULL, 'A-02-03'),
	(12, NULL, NULL, NULL, NULL, 'B-01-02');
INSERT INTO estoques VALUES (10, 1, 0, 'M', NULL, 1, 50), (12, 0, 0, 'UN', 'L2301', 1, 5), (12, 0, 0, 'UN', 'L2302', 1, 3),
	(12, 0, 0, 'UN', 'L2399', 2, 9);
INSERT INTO lotes VALUES (12, 'L2301', '2026-01-10', '2027-01-10'), (12, 'L2302', '2026-03-05', '2027-03-05'),
	(12, 'L2399', '2026-05-01', '2027-05-01');
INSERT INTO inventarios VALUES (1, 'Inventario Matriz 2026', 1, 'I'), (2, 'Inventario Filial Sul 2026', 2, 'I'),
	(3, 'Inventario Matriz 2025', 1, 'A');
INSERT INTO tipos_volume VALUES (1, 'Caixa pequena'), (2, 'Caixa grande'), (3, 'Fardo');
INSERT INTO prefaturamentos VALUES (1, 'PF1001', 1, 1, '2026-12-10', 'Loja Centro', 'V', 'F', 'F', 'F', NULL, NULL),
	(2, 'PF1002', 1, 2, '2026-12-11', 'Loja Bairro', 'V', 'F', 'F', 'F', NULL, NULL),
	(3, 'PF1003', 1, 3, '2026-12-12', 'Loja Praia', 'V', 'F', 'F', 'F', NULL, NULL);
INSERT INTO prefaturamento_itens VALUES (1, 10, '1', 1, 0, 'M', 2, 0, 0), (1, 11, '2', 2, 0, '42', 1, 0, 0),
	(2, 12, '1', 0, 0, 'UN', 2, 0, 0), (2, 10, '2', 2, 0, 'G', 1, 0, 0),
	(3, 10, '1', 1, 0, 'M', 1, 0, 0), (3, 10, '2', 1, 0, 'M', 2, 0, 0), (3, 12, '3', 0, 0, 'UN', 1, 0, 1), (3, 12, '4', 0, 0, 'UN', 1, 0, 0);

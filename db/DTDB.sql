-- DTDB: the book catalog and the orders taken by Service1.
CREATE TABLE DTCatalog (
	ISBNNo char(10),
	BookTitle varchar(50),
	Author varchar(50),
	Category char(10)
);

CREATE TABLE DTOrders (
	ISBNNo varchar(10) NOT NULL,
	OrderNo varchar(10) NOT NULL,
	DateofOrder datetime NOT NULL,
	CustomerName varchar(50) NOT NULL,
	CustomerAddress1 varchar(50) NOT NULL,
	CustomerAddress2 varchar(50) NULL,
	CustomerCity varchar(20) NOT NULL,
	CustomerState varchar(10) NOT NULL,
	OrderedBy varchar(50) NOT NULL,
	Status varchar(20) NOT NULL,
	CardType char(10),
	CardNumber varchar(20),
	PRIMARY KEY (ISBNNo, OrderNo),
	UNIQUE (OrderNo)
);

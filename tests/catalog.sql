INSERT INTO DTCatalog VALUES ('0140439005', 'Emma', 'Jane Austen', 'Fiction');
INSERT INTO DTCatalog VALUES ('0141439513', 'Pride and Prejudice', 'Jane Austen', 'Fiction');
INSERT INTO DTCatalog VALUES ('0198526636', 'A Brief History of Time', 'Stephen Hawking', 'Science');

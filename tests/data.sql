-- The tests' data set, dated last December (@y) and this January so the page's year list holds it.
-- Role 1 may see shops 1 and 2; shop 3 is not granted and shop 4 is deleted.
SET @y = YEAR(CURDATE()) - 1;
DELETE FROM productlevel; DELETE FROM productlevelaccess; DELETE FROM productgroup; DELETE FROM productdept;
DELETE FROM products; DELETE FROM ordertransaction; DELETE FROM orderdetail; DELETE FROM orderdiscountdetail;
DELETE FROM ordercommentdetail;

INSERT INTO productlevel VALUES (1, 'ร้านหนึ่ง', 0), (2, 'Shop Two', 0), (3, 'Shop Three', 0), (4, 'Shop Four', 1);
INSERT INTO productlevelaccess VALUES (1, 1), (1, 2), (1, 4), (2, 3);
INSERT INTO productgroup VALUES (1, 'G1', 'Food', 1, 0), (2, 'G2', 'Drink', 2, 0), (3, 'G3', 'Old Group', 1, 1);
INSERT INTO productdept VALUES (1, 'D1', 'ข้าว', 1, 0), (2, 'D2', 'Noodle', 1, 0), (3, 'D3', 'Coffee', 2, 0),
                               (4, 'D4', 'Old Dept', 1, 1);
-- Product 9 is a comment of department 1.
INSERT INTO products VALUES (1, 1), (2, 2), (3, 3), (9, 1);

-- (TransactionID, ComputerID, ShopID, SaleDate, ReceiptID, TransactionStatusID, Deleted)
-- 1 and 2: counted; 3: no receipt; 4: status 3 (voided); 5: deleted; 6: shop 2; 7: Coffee; 8: January.
INSERT INTO ordertransaction VALUES
    (1, 1, 1, CONCAT(@y, '-12-27'), 1, 2, 0), (2, 1, 1, CONCAT(@y, '-12-28'), 2, 2, 0),
    (3, 1, 1, CONCAT(@y, '-12-28'), 0, 2, 0), (4, 1, 1, CONCAT(@y, '-12-28'), 4, 3, 0),
    (5, 1, 1, CONCAT(@y, '-12-28'), 5, 2, 1), (6, 1, 2, CONCAT(@y, '-12-28'), 6, 2, 0),
    (7, 1, 2, CONCAT(@y, '-12-28'), 7, 2, 0), (8, 1, 1, CONCAT(@y + 1, '-01-05'), 8, 2, 0);
-- (OrderDetailID, TransactionID, ComputerID, ProductID, ProductSetType, Amount); line 2 of bill 2 is set type -1.
INSERT INTO orderdetail VALUES (1, 1, 1, 1, 0, 2), (1, 2, 1, 1, 0, 1), (2, 2, 1, 1, -1, 17), (1, 3, 1, 1, 0, 5),
    (1, 4, 1, 1, 0, 3), (1, 5, 1, 1, 0, 13), (1, 6, 1, 1, 0, 19), (1, 7, 1, 3, 0, 29), (1, 8, 1, 2, 0, 23);
-- Bill 1's comment line equals its order line; bill 2's comment has amount 0; bills 3 and 4 carry comments too.
INSERT INTO ordercommentdetail VALUES (1, 1, 1, 9, 2), (1, 2, 1, 9, 0), (1, 3, 1, 9, 7), (1, 4, 1, 9, 11);
-- (OrderDetailID, TransactionID, ComputerID, FoodID, SalePrice, TotalRetailPrice)
INSERT INTO orderdiscountdetail VALUES (1, 1, 1, 1, 180, 200), (1, 1, 1, 9, 180, 200), (1, 2, 1, 1, 100, 100),
    (2, 2, 1, 1, 1700, 1700), (1, 2, 1, 9, 50, 50), (1, 3, 1, 1, 500, 500), (1, 3, 1, 9, 700, 700),
    (1, 4, 1, 1, 300, 300), (1, 4, 1, 9, 1100, 1100), (1, 5, 1, 1, 1300, 1300), (1, 6, 1, 1, 1900, 1900),
    (1, 7, 1, 3, 2900, 2900), (1, 8, 1, 2, 2300, 2300);

-- Noodle sells once a day on 1 to 25 December in shop 1, enough lines for two report pages.
INSERT INTO ordertransaction WITH RECURSIVE d(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM d WHERE n < 25)
    SELECT 100 + n, 1, 1, CONCAT(@y, '-12-', n), 100 + n, 2, 0 FROM d;
INSERT INTO orderdetail SELECT 1, TransactionID, 1, 2, 0, 1 FROM ordertransaction WHERE TransactionID > 100;
INSERT INTO orderdiscountdetail SELECT 1, TransactionID, 1, 2, 10, 10 FROM ordertransaction WHERE TransactionID > 100;

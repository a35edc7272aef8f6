-- Seed data of year 113 (memos L01..L10 name the voucher lines).
Insert Into codDep Values ('D1', N'會計室'), ('D2', N'總務處');
Insert Into codAccKind Values ('K1', N'業務費'), ('K2', N'設備及投資');
Insert Into codBgtSource Values (113, 'S1', N'公務預算', 1), (113, 'S2', N'特別預算', 1), (113, 'S11', N'公務預算子目', 2), (112, 'S9', N'舊預算', 1);
Insert Into codPlanCode Values (113, 'P1', N'行政管理', 1, 'D1', '2024/01/01', NULL, NULL), (113, 'P11', N'一般行政', 2, 'D1', '2024/01/01', NULL, NULL),
  (113, 'P2', N'資訊業務', 1, 'D2', '2024/01/01', NULL, NULL), (113, 'P3', N'停辦計畫', 1, 'D2', '2023/01/01', 'Y', '2024/06/30'),
  (112, 'P1', N'行政管理', 1, 'D1', '2023/01/01', NULL, NULL);
Insert Into codOutlayCode Values (113, 'P1', 'P1A', N'差旅費'), (113, 'P11', 'P11A', N'文具'), (113, 'P2', 'P2A', N'電腦'), (113, 'P3', 'P3A', N'停辦分支'),
  (112, 'P1', 'P1A', N'舊差旅費');
Insert Into sysMenu Values ('M01', 'Mode=2&TFlag=1'), ('M02', 'Mode=1&TFlag=0'), ('M03', 'Mode=2');
Insert Into actMain Values (113, 1, '113/01/10', 'W001', 'D1', 'D1', 'Case'), (113, 2, '113/02/15', 'W002', 'D1', '', 'TCase'),
  (113, 3, '113/03/20', 'W003', 'D2', 'D2', 'TOther'), (113, 4, '113/04/25', 'W004', 'D2', 'D2', NULL),
  (113, 5, '113/05/30', 'W005', 'D1', 'D1', 'Case'), (113, 6, '113/06/28', 'W006', 'D1', 'D1', 'Case');
-- L02's payback line is L06; L07's offset line is L10; L03 is carried over from a plan of 112.
Insert Into actVisa Values (113, 1, 1, 'D1', 'K1', 'S1', 'P1', 113, 'P1A', 'L01', 1000, 0, 0, 0, 0, 0, 0),
  (113, 1, 2, 'D1', 'K1', 'S1', 'P11', 113, 'P11A', 'L02', 2000, 0, 0, 5, 1, 0, 0),
  (113, 2, 1, 'D1', 'K2', 'S2', 'P1', 112, 'P1A', 'L03', 3000, 0, 0, 0, 0, 0, 0),
  (113, 3, 1, 'D2', 'K2', 'S2', 'P2', 113, 'P2A', 'L04', 4000, 100, 0, 0, 0, 0, 0),
  (113, 4, 1, 'D2', 'K1', 'S1', 'P2', 113, 'P2A', 'L05', 500, 0, 0, 0, 0, 0, 0),
  (113, 5, 1, 'D1', 'K1', 'S1', 'P11', 113, 'P11A', 'L06', 0, 0, 200, 0, 0, 0, 0),
  (113, 6, 1, 'D1', 'K1', 'S1', 'P1', 113, 'P1A', 'L07', 100, 0, 0, 0, 0, 6, 4),
  (113, 6, 2, 'D1', 'K1', 'S1', 'P1', 113, 'P1A', 'L08', 100, 0, 0, 0, 0, 0, 0),
  (113, 6, 3, 'D1', 'K1', 'S1', 'P1', 113, 'P1A', 'L09', 100, 0, 0, 0, 0, 0, 0),
  (113, 6, 4, 'D1', 'K1', 'S1', 'P1', 113, 'P1A', 'L10', 0, 100, 0, 0, 0, 0, 0);
Insert Into actPay Values (113, 1, N'王小明', 'G1'), (113, 2, N'李大華', 'G1'), (113, 3, N'陳美玲', 'G2'), (113, 4, N'林志強', 'G2'), (113, 5, N'王小明', 'G1'),
  (113, 6, N'測試廠商', 'G9'), (113, 7, N'測試廠商', 'G9'), (113, 8, N'測試廠商', 'G9'), (113, 9, N'測試廠商', 'G9');
Insert Into actPayVisa Values (113, 1, 1, 113, 1, 1, 'C001', '113/01/12', NULL), (113, 1, 2, 113, 1, 2, NULL, NULL, NULL),
  (113, 2, 1, 113, 2, 1, NULL, NULL, NULL), (113, 3, 1, 113, 3, 1, 'C003', '113/03/22', NULL), (113, 4, 1, 113, 4, 1, '', NULL, NULL),
  (113, 5, 1, 113, 5, 1, 'R005', '113/06/01', NULL), (113, 6, 1, 113, 6, 1, NULL, NULL, NULL), (113, 7, 1, 113, 6, 2, NULL, NULL, NULL),
  (113, 8, 1, 113, 6, 3, NULL, NULL, NULL), (113, 9, 1, 113, 6, 4, NULL, NULL, NULL);
-- The ledger fills L03 (its pass date is blank); L01 already has a claim number and keeps it.
Insert Into Y113_AccMain Values (1, 1, 'E201', '113/02/20', '    /  /  '), (1, 2, 'E101', '113/01/20', '113/01/25');
Insert Into Y113_AccExch Values (1, 1, 1, 2, 1), (1, 2, 1, 1, 1);

// How an in-app product is sold has two names in the code: PackageSalesType (the in-app table's field,
// GameItemManager) and SalesType (the subscription popup's offers). They are one list, MaldivesUnity.SalesType.
global using PackageSalesType = MaldivesUnity.SalesType;

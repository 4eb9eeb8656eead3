namespace FieldMaxHorizonConnector.FieldMaxWebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="FieldMaxWebService.FieldMaxServiceSoap")]
    public interface FieldMaxServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetVolumeData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetVolumeData(string CustName1, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SuccessTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SuccessTransactions(string CustName1, string License, string Ids, string EntityName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetApplication", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetApplication(string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetTransactions(string Customer, string License, string EntityName, int StartId, int EndId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateProductMaster(System.Data.DataSet MasterDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateShopMaster(System.Data.DataSet ShopDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProductClassMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateProductClassMaster(System.Data.DataSet ProductClassDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProductCategoryMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateProductCategoryMaster(System.Data.DataSet ProductCategoryDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProductPriceMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateProductPriceMaster(System.Data.DataSet ProductPriceDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateStockMaster(System.Data.DataSet StockDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateOSReceivablesMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateOSReceivablesMaster(System.Data.DataSet OSReceivablesDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTallySalesOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetTallySalesOrder(string Customer, string License, int TallySOVoucherId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTallyCollection", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetTallyCollection(string Customer, string License, int TallyCOVoucherId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTallyShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetTallyShopMaster(System.Data.DataSet ShopDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTallyProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetTallyProductMaster(System.Data.DataSet ProductDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetTallyStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetTallyStockMaster(System.Data.DataSet StockDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/BlockTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string BlockTransactions(string CustName1, string License, int Id, string EntityName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetOrders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable GetOrders(string customerCode, string licenceCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPayments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable GetPayments(string customerCode, string licenceCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonShopMaster(string shops, string Customer, string License, string DistributorName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonProductMaster(string jsonProducts, string Customer, string License);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonStockMaster(string StockDs, string Customer, string License);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonProductPriceMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonProductPriceMaster(string ProductPriceDs, string Customer, string License);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonOSRMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonOSRMaster(string OSRDs, string Customer, string License, string DistributorName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHorizonMoveToActual", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void GetHorizonMoveToActual(string Customer, string License, string DistributorName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetQuickbookOrders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet GetQuickbookOrders(string Customer, string License, string EntityName, int StartId, int EndId);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class FieldMaxServiceSoapClient : System.ServiceModel.ClientBase<FieldMaxServiceSoap>, FieldMaxServiceSoap {
        public FieldMaxServiceSoapClient() {
        }

        public FieldMaxServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public FieldMaxServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public FieldMaxServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public FieldMaxServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Data.DataSet GetVolumeData(string CustName, string License) {
            return base.Channel.GetVolumeData(CustName, License);
        }

        public string SuccessTransactions(string CustName, string License, string Ids, string EntityName) {
            return base.Channel.SuccessTransactions(CustName, License, Ids, EntityName);
        }

        public System.Data.DataSet GetApplication(string CustName, string License) {
            return base.Channel.GetApplication(CustName, License);
        }

        public System.Data.DataSet GetTransactions(string Customer, string License, string EntityName, int StartId, int EndId) {
            return base.Channel.GetTransactions(Customer, License, EntityName, StartId, EndId);
        }

        public string UpdateProductMaster(System.Data.DataSet MasterDs, string Customer, string License) {
            return base.Channel.UpdateProductMaster(MasterDs, Customer, License);
        }

        public string UpdateShopMaster(System.Data.DataSet ShopDs, string Customer, string License) {
            return base.Channel.UpdateShopMaster(ShopDs, Customer, License);
        }

        public string UpdateProductClassMaster(System.Data.DataSet ProductClassDs, string Customer, string License) {
            return base.Channel.UpdateProductClassMaster(ProductClassDs, Customer, License);
        }

        public string UpdateProductCategoryMaster(System.Data.DataSet ProductCategoryDs, string Customer, string License) {
            return base.Channel.UpdateProductCategoryMaster(ProductCategoryDs, Customer, License);
        }

        public string UpdateProductPriceMaster(System.Data.DataSet ProductPriceDs, string Customer, string License) {
            return base.Channel.UpdateProductPriceMaster(ProductPriceDs, Customer, License);
        }

        public string UpdateStockMaster(System.Data.DataSet StockDs, string Customer, string License) {
            return base.Channel.UpdateStockMaster(StockDs, Customer, License);
        }

        public string UpdateOSReceivablesMaster(System.Data.DataSet OSReceivablesDs, string Customer, string License) {
            return base.Channel.UpdateOSReceivablesMaster(OSReceivablesDs, Customer, License);
        }

        public System.Data.DataSet GetTallySalesOrder(string Customer, string License, int TallySOVoucherId) {
            return base.Channel.GetTallySalesOrder(Customer, License, TallySOVoucherId);
        }

        public System.Data.DataSet GetTallyCollection(string Customer, string License, int TallyCOVoucherId) {
            return base.Channel.GetTallyCollection(Customer, License, TallyCOVoucherId);
        }

        public void GetTallyShopMaster(System.Data.DataSet ShopDs, string Customer, string License) {
            base.Channel.GetTallyShopMaster(ShopDs, Customer, License);
        }

        public void GetTallyProductMaster(System.Data.DataSet ProductDs, string Customer, string License) {
            base.Channel.GetTallyProductMaster(ProductDs, Customer, License);
        }

        public void GetTallyStockMaster(System.Data.DataSet StockDs, string Customer, string License) {
            base.Channel.GetTallyStockMaster(StockDs, Customer, License);
        }

        public string BlockTransactions(string CustName, string License, int Id, string EntityName) {
            return base.Channel.BlockTransactions(CustName, License, Id, EntityName);
        }

        public System.Data.DataTable GetOrders(string customerCode, string licenceCode) {
            return base.Channel.GetOrders(customerCode, licenceCode);
        }

        public System.Data.DataTable GetPayments(string customerCode, string licenceCode) {
            return base.Channel.GetPayments(customerCode, licenceCode);
        }

        public void GetHorizonShopMaster(string shops, string Customer, string License, string DistributorName) {
            base.Channel.GetHorizonShopMaster(shops, Customer, License, DistributorName);
        }

        public void GetHorizonProductMaster(string jsonProducts, string Customer, string License) {
            base.Channel.GetHorizonProductMaster(jsonProducts, Customer, License);
        }

        public void GetHorizonStockMaster(string StockDs, string Customer, string License) {
            base.Channel.GetHorizonStockMaster(StockDs, Customer, License);
        }

        public void GetHorizonProductPriceMaster(string ProductPriceDs, string Customer, string License) {
            base.Channel.GetHorizonProductPriceMaster(ProductPriceDs, Customer, License);
        }

        public void GetHorizonOSRMaster(string OSRDs, string Customer, string License, string DistributorName) {
            base.Channel.GetHorizonOSRMaster(OSRDs, Customer, License, DistributorName);
        }

        public void GetHorizonMoveToActual(string Customer, string License, string DistributorName) {
            base.Channel.GetHorizonMoveToActual(Customer, License, DistributorName);
        }

        public System.Data.DataSet GetQuickbookOrders(string Customer, string License, string EntityName, int StartId, int EndId) {
            return base.Channel.GetQuickbookOrders(Customer, License, EntityName, StartId, EndId);
        }
    }
}

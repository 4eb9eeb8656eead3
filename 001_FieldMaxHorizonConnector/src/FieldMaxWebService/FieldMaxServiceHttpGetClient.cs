#pragma warning disable 1591

namespace FieldMaxHorizonConnector.FieldMaxWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FieldMaxServiceHttpGetClient : System.ServiceModel.ClientBase<FieldMaxServiceHttpGet>, FieldMaxServiceHttpGet {
        
        public FieldMaxServiceHttpGetClient() {
        }
        
        public FieldMaxServiceHttpGetClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FieldMaxServiceHttpGetClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FieldMaxServiceHttpGetClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FieldMaxServiceHttpGetClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVolumeDataResponse FieldMaxServiceHttpGet.GetVolumeData(GetVolumeDataRequest request) {
            return base.Channel.GetVolumeData(request);
        }
        
        public System.Data.DataSet GetVolumeData(string CustName, string License) {
            GetVolumeDataRequest inValue = new GetVolumeDataRequest();
            inValue.CustName = CustName;
            inValue.License = License;
            GetVolumeDataResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetVolumeData(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SuccessTransactionsResponse FieldMaxServiceHttpGet.SuccessTransactions(SuccessTransactionsRequest request) {
            return base.Channel.SuccessTransactions(request);
        }
        
        public string SuccessTransactions(string CustName, string License, string Ids, string EntityName) {
            SuccessTransactionsRequest inValue = new SuccessTransactionsRequest();
            inValue.CustName = CustName;
            inValue.License = License;
            inValue.Ids = Ids;
            inValue.EntityName = EntityName;
            SuccessTransactionsResponse retVal = ((FieldMaxServiceHttpGet)(this)).SuccessTransactions(inValue);
            return retVal.@string;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetApplicationResponse FieldMaxServiceHttpGet.GetApplication(GetApplicationRequest request) {
            return base.Channel.GetApplication(request);
        }
        
        public System.Data.DataSet GetApplication(string CustName, string License) {
            GetApplicationRequest inValue = new GetApplicationRequest();
            inValue.CustName = CustName;
            inValue.License = License;
            GetApplicationResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetApplication(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTransactionsResponse FieldMaxServiceHttpGet.GetTransactions(GetTransactionsRequest request) {
            return base.Channel.GetTransactions(request);
        }
        
        public System.Data.DataSet GetTransactions(string Customer, string License, string EntityName, string StartId, string EndId) {
            GetTransactionsRequest inValue = new GetTransactionsRequest();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.EntityName = EntityName;
            inValue.StartId = StartId;
            inValue.EndId = EndId;
            GetTransactionsResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetTransactions(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTallySalesOrderResponse FieldMaxServiceHttpGet.GetTallySalesOrder(GetTallySalesOrderRequest request) {
            return base.Channel.GetTallySalesOrder(request);
        }
        
        public System.Data.DataSet GetTallySalesOrder(string Customer, string License, string TallySOVoucherId) {
            GetTallySalesOrderRequest inValue = new GetTallySalesOrderRequest();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.TallySOVoucherId = TallySOVoucherId;
            GetTallySalesOrderResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetTallySalesOrder(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTallyCollectionResponse FieldMaxServiceHttpGet.GetTallyCollection(GetTallyCollectionRequest request) {
            return base.Channel.GetTallyCollection(request);
        }
        
        public System.Data.DataSet GetTallyCollection(string Customer, string License, string TallyCOVoucherId) {
            GetTallyCollectionRequest inValue = new GetTallyCollectionRequest();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.TallyCOVoucherId = TallyCOVoucherId;
            GetTallyCollectionResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetTallyCollection(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BlockTransactionsResponse FieldMaxServiceHttpGet.BlockTransactions(BlockTransactionsRequest request) {
            return base.Channel.BlockTransactions(request);
        }
        
        public string BlockTransactions(string CustName, string License, string Id, string EntityName) {
            BlockTransactionsRequest inValue = new BlockTransactionsRequest();
            inValue.CustName = CustName;
            inValue.License = License;
            inValue.Id = Id;
            inValue.EntityName = EntityName;
            BlockTransactionsResponse retVal = ((FieldMaxServiceHttpGet)(this)).BlockTransactions(inValue);
            return retVal.@string;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetOrdersResponse FieldMaxServiceHttpGet.GetOrders(GetOrdersRequest request) {
            return base.Channel.GetOrders(request);
        }
        
        public System.Data.DataTable GetOrders(string customerCode, string licenceCode) {
            GetOrdersRequest inValue = new GetOrdersRequest();
            inValue.customerCode = customerCode;
            inValue.licenceCode = licenceCode;
            GetOrdersResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetOrders(inValue);
            return retVal.DataTable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPaymentsResponse FieldMaxServiceHttpGet.GetPayments(GetPaymentsRequest request) {
            return base.Channel.GetPayments(request);
        }
        
        public System.Data.DataTable GetPayments(string customerCode, string licenceCode) {
            GetPaymentsRequest inValue = new GetPaymentsRequest();
            inValue.customerCode = customerCode;
            inValue.licenceCode = licenceCode;
            GetPaymentsResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetPayments(inValue);
            return retVal.DataTable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonShopMasterResponse FieldMaxServiceHttpGet.GetHorizonShopMaster(GetHorizonShopMasterRequest request) {
            return base.Channel.GetHorizonShopMaster(request);
        }
        
        public void GetHorizonShopMaster(string shops, string Customer, string License, string DistributorName) {
            GetHorizonShopMasterRequest inValue = new GetHorizonShopMasterRequest();
            inValue.shops = shops;
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonShopMasterResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonShopMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonProductMasterResponse FieldMaxServiceHttpGet.GetHorizonProductMaster(GetHorizonProductMasterRequest request) {
            return base.Channel.GetHorizonProductMaster(request);
        }
        
        public void GetHorizonProductMaster(string jsonProducts, string Customer, string License) {
            GetHorizonProductMasterRequest inValue = new GetHorizonProductMasterRequest();
            inValue.jsonProducts = jsonProducts;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonProductMasterResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonProductMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonStockMasterResponse FieldMaxServiceHttpGet.GetHorizonStockMaster(GetHorizonStockMasterRequest request) {
            return base.Channel.GetHorizonStockMaster(request);
        }
        
        public void GetHorizonStockMaster(string StockDs, string Customer, string License) {
            GetHorizonStockMasterRequest inValue = new GetHorizonStockMasterRequest();
            inValue.StockDs = StockDs;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonStockMasterResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonStockMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonProductPriceMasterResponse FieldMaxServiceHttpGet.GetHorizonProductPriceMaster(GetHorizonProductPriceMasterRequest request) {
            return base.Channel.GetHorizonProductPriceMaster(request);
        }
        
        public void GetHorizonProductPriceMaster(string ProductPriceDs, string Customer, string License) {
            GetHorizonProductPriceMasterRequest inValue = new GetHorizonProductPriceMasterRequest();
            inValue.ProductPriceDs = ProductPriceDs;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonProductPriceMasterResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonProductPriceMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonOSRMasterResponse FieldMaxServiceHttpGet.GetHorizonOSRMaster(GetHorizonOSRMasterRequest request) {
            return base.Channel.GetHorizonOSRMaster(request);
        }
        
        public void GetHorizonOSRMaster(string OSRDs, string Customer, string License, string DistributorName) {
            GetHorizonOSRMasterRequest inValue = new GetHorizonOSRMasterRequest();
            inValue.OSRDs = OSRDs;
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonOSRMasterResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonOSRMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonMoveToActualResponse FieldMaxServiceHttpGet.GetHorizonMoveToActual(GetHorizonMoveToActualRequest request) {
            return base.Channel.GetHorizonMoveToActual(request);
        }
        
        public void GetHorizonMoveToActual(string Customer, string License, string DistributorName) {
            GetHorizonMoveToActualRequest inValue = new GetHorizonMoveToActualRequest();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonMoveToActualResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetHorizonMoveToActual(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetQuickbookOrdersResponse FieldMaxServiceHttpGet.GetQuickbookOrders(GetQuickbookOrdersRequest request) {
            return base.Channel.GetQuickbookOrders(request);
        }
        
        public System.Data.DataSet GetQuickbookOrders(string Customer, string License, string EntityName, string StartId, string EndId) {
            GetQuickbookOrdersRequest inValue = new GetQuickbookOrdersRequest();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.EntityName = EntityName;
            inValue.StartId = StartId;
            inValue.EndId = EndId;
            GetQuickbookOrdersResponse retVal = ((FieldMaxServiceHttpGet)(this)).GetQuickbookOrders(inValue);
            return retVal.DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetVolumeDataRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        public GetVolumeDataRequest1() {
        }
        
        public GetVolumeDataRequest1(string CustName, string License) {
            this.CustName = CustName;
            this.License = License;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetVolumeDataResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataSet DataSet;
        
        public GetVolumeDataResponse1() {
        }
        
        public GetVolumeDataResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SuccessTransactionsRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string Ids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string EntityName;
        
        public SuccessTransactionsRequest1() {
        }
        
        public SuccessTransactionsRequest1(string CustName, string License, string Ids, string EntityName) {
            this.CustName = CustName;
            this.License = License;
            this.Ids = Ids;
            this.EntityName = EntityName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SuccessTransactionsResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public string @string;
        
        public SuccessTransactionsResponse1() {
        }
        
        public SuccessTransactionsResponse1(string @string) {
            this.@string = @string;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetApplicationRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        public GetApplicationRequest1() {
        }
        
        public GetApplicationRequest1(string CustName, string License) {
            this.CustName = CustName;
            this.License = License;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetApplicationResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataSet DataSet;
        
        public GetApplicationResponse1() {
        }
        
        public GetApplicationResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTransactionsRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string EntityName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string StartId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string EndId;
        
        public GetTransactionsRequest1() {
        }
        
        public GetTransactionsRequest1(string Customer, string License, string EntityName, string StartId, string EndId) {
            this.Customer = Customer;
            this.License = License;
            this.EntityName = EntityName;
            this.StartId = StartId;
            this.EndId = EndId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTransactionsResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataSet DataSet;
        
        public GetTransactionsResponse1() {
        }
        
        public GetTransactionsResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTallySalesOrderRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string TallySOVoucherId;
        
        public GetTallySalesOrderRequest1() {
        }
        
        public GetTallySalesOrderRequest1(string Customer, string License, string TallySOVoucherId) {
            this.Customer = Customer;
            this.License = License;
            this.TallySOVoucherId = TallySOVoucherId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTallySalesOrderResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataSet DataSet;
        
        public GetTallySalesOrderResponse1() {
        }
        
        public GetTallySalesOrderResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTallyCollectionRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string TallyCOVoucherId;
        
        public GetTallyCollectionRequest1() {
        }
        
        public GetTallyCollectionRequest1(string Customer, string License, string TallyCOVoucherId) {
            this.Customer = Customer;
            this.License = License;
            this.TallyCOVoucherId = TallyCOVoucherId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTallyCollectionResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataSet DataSet;
        
        public GetTallyCollectionResponse1() {
        }
        
        public GetTallyCollectionResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class BlockTransactionsRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string EntityName;
        
        public BlockTransactionsRequest1() {
        }
        
        public BlockTransactionsRequest1(string CustName, string License, string Id, string EntityName) {
            this.CustName = CustName;
            this.License = License;
            this.Id = Id;
            this.EntityName = EntityName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class BlockTransactionsResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public string @string;
        
        public BlockTransactionsResponse1() {
        }
        
        public BlockTransactionsResponse1(string @string) {
            this.@string = @string;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetOrdersRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string customerCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string licenceCode;
        
        public GetOrdersRequest1() {
        }
        
        public GetOrdersRequest1(string customerCode, string licenceCode) {
            this.customerCode = customerCode;
            this.licenceCode = licenceCode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetOrdersResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataTable DataTable;
        
        public GetOrdersResponse1() {
        }
        
        public GetOrdersResponse1(System.Data.DataTable DataTable) {
            this.DataTable = DataTable;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetPaymentsRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string customerCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string licenceCode;
        
        public GetPaymentsRequest1() {
        }
        
        public GetPaymentsRequest1(string customerCode, string licenceCode) {
            this.customerCode = customerCode;
            this.licenceCode = licenceCode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetPaymentsResponse1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\fielmax.example\\wservice\\wsdl?", Order=0)]
        public System.Data.DataTable DataTable;
        
        public GetPaymentsResponse1() {
        }
        
        public GetPaymentsResponse1(System.Data.DataTable DataTable) {
            this.DataTable = DataTable;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonShopMasterRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string shops;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string DistributorName;
        
        public GetHorizonShopMasterRequest1() {
        }
        
        public GetHorizonShopMasterRequest1(string shops, string Customer, string License, string DistributorName) {
            this.shops = shops;
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonShopMasterResponse1 {
        
        public GetHorizonShopMasterResponse1() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonProductMasterRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string jsonProducts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonProductMasterRequest1() {
        }
        
        public GetHorizonProductMasterRequest1(string jsonProducts, string Customer, string License) {
            this.jsonProducts = jsonProducts;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonProductMasterResponse1 {
        
        public GetHorizonProductMasterResponse1() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonStockMasterRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string StockDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonStockMasterRequest1() {
        }
        
        public GetHorizonStockMasterRequest1(string StockDs, string Customer, string License) {
            this.StockDs = StockDs;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonStockMasterResponse1 {
        
        public GetHorizonStockMasterResponse1() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonProductPriceMasterRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string ProductPriceDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonProductPriceMasterRequest1() {
        }
        
        public GetHorizonProductPriceMasterRequest1(string ProductPriceDs, string Customer, string License) {
            this.ProductPriceDs = ProductPriceDs;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonProductPriceMasterResponse1 {
        
        public GetHorizonProductPriceMasterResponse1() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonOSRMasterRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string OSRDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string DistributorName;
        
        public GetHorizonOSRMasterRequest1() {
        }
        
        public GetHorizonOSRMasterRequest1(string OSRDs, string Customer, string License, string DistributorName) {
            this.OSRDs = OSRDs;
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
}

#pragma warning restore 1591

using System.ServiceModel;
using System.Xml.Serialization;

using FieldMaxHorizonConnector;

namespace FieldMaxHorizonConnector.FieldMaxWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonOSRMasterResponse1 {

        public GetHorizonOSRMasterResponse1() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonMoveToActualRequest1 {
        
        [MessageBodyMemberAttribute(Namespace="", Order=0)]
        
        public string Customer;
        
        [MessageBodyMemberAttribute(Namespace="", Order=1)]
        
        public string License;
        
        [MessageBodyMemberAttribute(Namespace="", Order=2)]
        
        public string DistributorName;
        
        public GetHorizonMoveToActualRequest1() {
        }
        
        public GetHorizonMoveToActualRequest1(string Customer, string License, string DistributorName) {
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class GetHorizonMoveToActualResponse1 {

        public GetHorizonMoveToActualResponse1() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class GetQuickbookOrdersRequest1 {
        
        [MessageBodyMemberAttribute(Namespace="", Order=0)]
        
        public string Customer;
        
        [MessageBodyMemberAttribute(Namespace="", Order=1)]
        
        public string License;
        
        [MessageBodyMemberAttribute(Namespace="", Order=2)]
        
        public string EntityName;
        
        [MessageBodyMemberAttribute(Namespace="", Order=3)]
        
        public string StartId;
        
        [MessageBodyMemberAttribute(Namespace="", Order=4)]
        
        public string EndId;
        
        public GetQuickbookOrdersRequest1() {
        }
        
        public GetQuickbookOrdersRequest1(string Customer, string License, string EntityName, string StartId, string EndId) {
            this.Customer = Customer;
            this.License = License;
            this.EntityName = EntityName;
            this.StartId = StartId;
            this.EndId = EndId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class GetQuickbookOrdersResponse1 {
        
        [MessageBodyMemberAttribute(Namespace="http:\\fieldservice.example\\wservice\\wsdl?", Order=0)]
        [XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetQuickbookOrdersResponse1() {
        }
        
        public GetQuickbookOrdersResponse1(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FieldMaxServiceHttpPostClient : System.ServiceModel.ClientBase<FieldMaxServiceHttpPost>, FieldMaxServiceHttpPost {
        public FieldMaxServiceHttpPostClient() {
        }
        
        public FieldMaxServiceHttpPostClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FieldMaxServiceHttpPostClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FieldMaxServiceHttpPostClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FieldMaxServiceHttpPostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVolumeDataResponse1 FieldMaxServiceHttpPost.GetVolumeData(GetVolumeDataRequest1 request) {
            return base.Channel.GetVolumeData(request);
        }
        
        public System.Data.DataSet GetVolumeData(string CustName, string License) {
            GetVolumeDataRequest1 inValue = new GetVolumeDataRequest1();
            inValue.CustName = CustName;
            inValue.License = License;
            GetVolumeDataResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetVolumeData(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SuccessTransactionsResponse1 FieldMaxServiceHttpPost.SuccessTransactions(SuccessTransactionsRequest1 request) {
            return base.Channel.SuccessTransactions(request);
        }
        
        public string SuccessTransactions(string CustName, string License, string Ids, string EntityName) {
            SuccessTransactionsRequest1 inValue = new SuccessTransactionsRequest1();
            inValue.CustName = CustName;
            inValue.License = License;
            inValue.Ids = Ids;
            inValue.EntityName = EntityName;
            SuccessTransactionsResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).SuccessTransactions(inValue);
            return retVal.@string;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetApplicationResponse1 FieldMaxServiceHttpPost.GetApplication(GetApplicationRequest1 request) {
            return base.Channel.GetApplication(request);
        }
        
        public System.Data.DataSet GetApplication(string CustName, string License) {
            GetApplicationRequest1 inValue = new GetApplicationRequest1();
            inValue.CustName = CustName;
            inValue.License = License;
            GetApplicationResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetApplication(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTransactionsResponse1 FieldMaxServiceHttpPost.GetTransactions(GetTransactionsRequest1 request) {
            return base.Channel.GetTransactions(request);
        }
        
        public System.Data.DataSet GetTransactions(string Customer, string License, string EntityName, string StartId, string EndId) {
            GetTransactionsRequest1 inValue = new GetTransactionsRequest1();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.EntityName = EntityName;
            inValue.StartId = StartId;
            inValue.EndId = EndId;
            GetTransactionsResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetTransactions(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTallySalesOrderResponse1 FieldMaxServiceHttpPost.GetTallySalesOrder(GetTallySalesOrderRequest1 request) {
            return base.Channel.GetTallySalesOrder(request);
        }
        
        public System.Data.DataSet GetTallySalesOrder(string Customer, string License, string TallySOVoucherId) {
            GetTallySalesOrderRequest1 inValue = new GetTallySalesOrderRequest1();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.TallySOVoucherId = TallySOVoucherId;
            GetTallySalesOrderResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetTallySalesOrder(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTallyCollectionResponse1 FieldMaxServiceHttpPost.GetTallyCollection(GetTallyCollectionRequest1 request) {
            return base.Channel.GetTallyCollection(request);
        }
        
        public System.Data.DataSet GetTallyCollection(string Customer, string License, string TallyCOVoucherId) {
            GetTallyCollectionRequest1 inValue = new GetTallyCollectionRequest1();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.TallyCOVoucherId = TallyCOVoucherId;
            GetTallyCollectionResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetTallyCollection(inValue);
            return retVal.DataSet;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BlockTransactionsResponse1 FieldMaxServiceHttpPost.BlockTransactions(BlockTransactionsRequest1 request) {
            return base.Channel.BlockTransactions(request);
        }
        
        public string BlockTransactions(string CustName, string License, string Id, string EntityName) {
            BlockTransactionsRequest1 inValue = new BlockTransactionsRequest1();
            inValue.CustName = CustName;
            inValue.License = License;
            inValue.Id = Id;
            inValue.EntityName = EntityName;
            BlockTransactionsResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).BlockTransactions(inValue);
            return retVal.@string;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetOrdersResponse1 FieldMaxServiceHttpPost.GetOrders(GetOrdersRequest1 request) {
            return base.Channel.GetOrders(request);
        }
        
        public System.Data.DataTable GetOrders(string customerCode, string licenceCode) {
            GetOrdersRequest1 inValue = new GetOrdersRequest1();
            inValue.customerCode = customerCode;
            inValue.licenceCode = licenceCode;
            GetOrdersResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetOrders(inValue);
            return retVal.DataTable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPaymentsResponse1 FieldMaxServiceHttpPost.GetPayments(GetPaymentsRequest1 request) {
            return base.Channel.GetPayments(request);
        }
        
        public System.Data.DataTable GetPayments(string customerCode, string licenceCode) {
            GetPaymentsRequest1 inValue = new GetPaymentsRequest1();
            inValue.customerCode = customerCode;
            inValue.licenceCode = licenceCode;
            GetPaymentsResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetPayments(inValue);
            return retVal.DataTable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonShopMasterResponse1 FieldMaxServiceHttpPost.GetHorizonShopMaster(GetHorizonShopMasterRequest1 request) {
            return base.Channel.GetHorizonShopMaster(request);
        }
        
        public void GetHorizonShopMaster(string shops, string Customer, string License, string DistributorName) {
            GetHorizonShopMasterRequest1 inValue = new GetHorizonShopMasterRequest1();
            inValue.shops = shops;
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonShopMasterResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonShopMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonProductMasterResponse1 FieldMaxServiceHttpPost.GetHorizonProductMaster(GetHorizonProductMasterRequest1 request) {
            return base.Channel.GetHorizonProductMaster(request);
        }
        
        public void GetHorizonProductMaster(string jsonProducts, string Customer, string License) {
            GetHorizonProductMasterRequest1 inValue = new GetHorizonProductMasterRequest1();
            inValue.jsonProducts = jsonProducts;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonProductMasterResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonProductMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonStockMasterResponse1 FieldMaxServiceHttpPost.GetHorizonStockMaster(GetHorizonStockMasterRequest1 request) {
            return base.Channel.GetHorizonStockMaster(request);
        }
        
        public void GetHorizonStockMaster(string StockDs, string Customer, string License) {
            GetHorizonStockMasterRequest1 inValue = new GetHorizonStockMasterRequest1();
            inValue.StockDs = StockDs;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonStockMasterResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonStockMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonProductPriceMasterResponse1 FieldMaxServiceHttpPost.GetHorizonProductPriceMaster(GetHorizonProductPriceMasterRequest1 request) {
            return base.Channel.GetHorizonProductPriceMaster(request);
        }
        
        public void GetHorizonProductPriceMaster(string ProductPriceDs, string Customer, string License) {
            GetHorizonProductPriceMasterRequest1 inValue = new GetHorizonProductPriceMasterRequest1();
            inValue.ProductPriceDs = ProductPriceDs;
            inValue.Customer = Customer;
            inValue.License = License;
            GetHorizonProductPriceMasterResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonProductPriceMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonOSRMasterResponse1 FieldMaxServiceHttpPost.GetHorizonOSRMaster(GetHorizonOSRMasterRequest1 request) {
            return base.Channel.GetHorizonOSRMaster(request);
        }
        
        public void GetHorizonOSRMaster(string OSRDs, string Customer, string License, string DistributorName) {
            GetHorizonOSRMasterRequest1 inValue = new GetHorizonOSRMasterRequest1();
            inValue.OSRDs = OSRDs;
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonOSRMasterResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonOSRMaster(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHorizonMoveToActualResponse1 FieldMaxServiceHttpPost.GetHorizonMoveToActual(GetHorizonMoveToActualRequest1 request) {
            return base.Channel.GetHorizonMoveToActual(request);
        }

        public void GetHorizonMoveToActual(string Customer, string License, string DistributorName) {
            GetHorizonMoveToActualRequest1 inValue = new GetHorizonMoveToActualRequest1();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.DistributorName = DistributorName;
            GetHorizonMoveToActualResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetHorizonMoveToActual(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetQuickbookOrdersResponse1 FieldMaxServiceHttpPost.GetQuickbookOrders(GetQuickbookOrdersRequest1 request) {
            return base.Channel.GetQuickbookOrders(request);
        }
        
        public System.Data.DataSet GetQuickbookOrders(string Customer, string License, string EntityName, string StartId, string EndId) {
            GetQuickbookOrdersRequest1 inValue = new GetQuickbookOrdersRequest1();
            inValue.Customer = Customer;
            inValue.License = License;
            inValue.EntityName = EntityName;
            inValue.StartId = StartId;
            inValue.EndId = EndId;
            GetQuickbookOrdersResponse1 retVal = ((FieldMaxServiceHttpPost)(this)).GetQuickbookOrders(inValue);
            return retVal.DataSet;
        }
    }
}
